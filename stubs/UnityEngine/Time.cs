// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Time, read from the frame loop's own clock (not the
// wall clock); realtimeSinceStartup and unscaledTime are the unscaled clock.
namespace UnityEngine
{
	public static class Time
	{
		public static float time => (float)EngineLoop.s_Time;
		public static float deltaTime => EngineLoop.s_DeltaTime;
		public static float unscaledTime => (float)EngineLoop.s_UnscaledTime;
		public static float unscaledDeltaTime => EngineLoop.s_UnscaledDeltaTime;
		public static float realtimeSinceStartup => (float)EngineLoop.s_UnscaledTime;
		public static float fixedTime => (float)EngineLoop.s_FixedTime;
		public static int frameCount => EngineLoop.s_FrameCount;

		public static float timeScale
		{
			get => EngineLoop.s_TimeScale;
			set => EngineLoop.s_TimeScale = value;
		}
	}
}
