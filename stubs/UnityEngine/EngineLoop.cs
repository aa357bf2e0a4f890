// Stand-in for UnityEngine (Unity is the host and is not rebuilt): the frame loop that the start and the tests drive,
// and the engine's own clock that Time reads.
using System;
using System.IO;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>The game time one Step advances (scaled by Time.timeScale for the scaled clock).</summary>
		public static float FrameSeconds = 1f / 30f;

		/// <summary>Set by Application.Quit; the start ends its loop on it.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Where PlayerPrefs and Application.temporaryCachePath live; when unset, the env var GAME_DATA_PATH, else a folder under the user's local application data.</summary>
		public static string PersistentDataPath { get; set; }

		internal const float FixedDeltaTime = 0.02f;
		internal static double s_Time, s_UnscaledTime, s_FixedTime;
		internal static float s_DeltaTime, s_UnscaledDeltaTime, s_TimeScale = 1f;
		internal static int s_FrameCount;

		internal static string ResolvedDataPath
		{
			get
			{
				string path = PersistentDataPath;
				if (string.IsNullOrEmpty(path))
					path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// One frame: advance the clock, finish LoadScene calls, Start, fixed steps, Update, InvokeRepeating, coroutines,
		/// LateUpdate, end-of-frame coroutines, then destroy what was destroyed and finish async scene loads and unloads.
		/// </summary>
		public static void Step()
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = FrameSeconds;
			s_DeltaTime = FrameSeconds * s_TimeScale;
			s_UnscaledTime += FrameSeconds;
			s_Time += s_DeltaTime;
			SceneManagement.SceneManager.ProcessRequests(false);
			World.RunPendingStarts();
			for (int i = 0; s_FixedTime + FixedDeltaTime <= s_Time; i++)
			{
				if (i == 10)
				{
					s_FixedTime = s_Time;
					break;
				}
				s_FixedTime += FixedDeltaTime;
				CoroutineRunner.Run(CoroutineRunner.Wait.Fixed);
			}
			World.RunUpdate(false);
			CoroutineRunner.RunInvokes();
			CoroutineRunner.Run(CoroutineRunner.Wait.NextFrame);
			World.RunUpdate(true);
			CoroutineRunner.Run(CoroutineRunner.Wait.EndOfFrame);
			World.ProcessDestroys();
			SceneManagement.SceneManager.ProcessRequests(true);
		}

		/// <summary>Steps until the condition holds (checked before each frame); false when it still fails after maxFrames.</summary>
		public static bool StepUntil(Func<bool> condition, int maxFrames = 100000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
					return true;
				Step();
			}
			return condition();
		}

		/// <summary>
		/// A fresh world: destroys every object (OnDisable/OnDestroy run), unloads all scenes, forgets the scene and prefab
		/// builders, saves and forgets PlayerPrefs, lifts the touch screen's finger and sets the clock back to zero.
		/// </summary>
		public static void Reset()
		{
			SceneManagement.SceneManager.Reset();
			Resources.builders.Clear();
			World.ProcessDestroys();
			World.Clear();
			CoroutineRunner.Clear();
			PlayerPrefs.Unload();
			Input.Reset();
			s_Time = s_UnscaledTime = s_FixedTime = 0;
			s_DeltaTime = s_UnscaledDeltaTime = 0f;
			s_TimeScale = 1f;
			s_FrameCount = 0;
			QuitRequested = false;
		}

		/// <summary>The app gains or loses the focus (the device's doing, e.g. it goes to the background): OnApplicationFocus to the behaviours.</summary>
		public static void Focus(bool focus) { World.SendFocus(focus); }

		/// <summary>The builder that creates the scene's root objects when a scene of that name loads.</summary>
		public static void RegisterScene(string name, Action build) { SceneManagement.SceneManager.builders[name] = build; }

		/// <summary>The builder that makes the prefab Resources.Load finds at that path (an object in no scene that stays asleep).</summary>
		public static void RegisterPrefab(string path, Func<GameObject> build) { Resources.builders[path] = build; }
	}
}
