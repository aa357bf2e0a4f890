// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Application, a desktop player that is not the editor,
// with the network reachable. Quit asks the start to end its loop.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isEditor => false;
		public static bool isPlaying => true;

		public static RuntimePlatform platform =>
			RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer :
			RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
		/// <summary>Files shipped with the program, in the StreamingAssets folder beside its data as a desktop player keeps them.</summary>
		public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

		public static string temporaryCachePath
		{
			get
			{
				string path = Path.Combine(EngineLoop.ResolvedDataPath, "Cache");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string unityVersion => "stand-in";
		/// <summary>Unity's defaults for a project with no player settings: the company and the name of the program.</summary>
		public static string companyName => "DefaultCompany";
		public static string productName => System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "Game";
		public static string identifier => "com." + companyName + "." + productName;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

		/// <summary>No check of the build's integrity exists on this host.</summary>
		public static bool genuineCheckAvailable => false;
		public static bool genuine => false;

		/// <summary>Prints the URL (nothing is opened).</summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		/// <summary>Sends OnApplicationQuit, saves PlayerPrefs and sets EngineLoop.QuitRequested.</summary>
		public static void Quit()
		{
			if (EngineLoop.QuitRequested)
				return;
			EngineLoop.QuitRequested = true;
			World.SendQuit();
			PlayerPrefs.Save();
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXDashboardPlayer = 4,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17,
		PS4 = 25,
		XboxOne = 27,
		tvOS = 31,
	}

	public enum SystemLanguage
	{
		Chinese = 6,
		English = 10,
		ChineseSimplified = 40,
		Unknown = 42,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2,
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
	}
}
