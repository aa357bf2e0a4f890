// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Screen, a fixed portrait phone screen.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 1080;
		public static int height => 1920;
		public static float dpi => 160f;

		/// <summary>The whole screen: this screen has no notch or rounded corners.</summary>
		public static Rect safeArea => new Rect(0f, 0f, width, height);

		/// <summary>Kept as set; <see cref="SleepTimeout"/> holds the special values.</summary>
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
