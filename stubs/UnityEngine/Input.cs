// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Input. No keyboard arrives here; the touch
// screen's finger is a plain device that the start moves (Touch), seen as the mouse's button 0, as Unity reports a
// touch to the mouse API: it lands on the first screen point in the next frame, is held for a frame on each point
// and lifts on the last one in the frame after. Between touches mousePosition stays where the finger lifted.
using System;

namespace UnityEngine
{
	public static class Input
	{
		static Vector3[] s_Path;
		static int s_FirstFrame;
		static Vector3 s_Before;

		static Input() { Reset(); }

		/// <summary>The finger rests nowhere yet (a fresh world).</summary>
		internal static void Reset()
		{
			s_Path = new[] { Vector3.zero };
			s_FirstFrame = -10;
			s_Before = Vector3.zero;
		}

		/// <summary>The finger lands on <paramref name="screenPoints"/>[0] in the next frame, moves through the rest
		/// one frame each and lifts on the last one in the frame after: one point is a tap, more are a drag.</summary>
		public static void Touch(params Vector3[] screenPoints)
		{
			s_Before = mousePosition;
			s_Path = screenPoints;
			s_FirstFrame = EngineLoop.s_FrameCount + 1;
		}

		/// <summary>True from Touch until the frame in which the finger lifts has run.</summary>
		public static bool touching => EngineLoop.s_FrameCount < s_FirstFrame + s_Path.Length;

		/// <summary>How many frames ago the finger landed (negative before it has).</summary>
		static int FingerFrame => EngineLoop.s_FrameCount - s_FirstFrame;

		public static bool GetKey(KeyCode key) => false;
		public static bool GetKeyDown(KeyCode key) => false;
		public static bool GetMouseButton(int button) => button == 0 && FingerFrame >= 0 && FingerFrame < s_Path.Length;
		public static bool GetMouseButtonDown(int button) => button == 0 && FingerFrame == 0;
		public static bool GetMouseButtonUp(int button) => button == 0 && FingerFrame == s_Path.Length;
		public static Vector3 mousePosition => FingerFrame < 0 ? s_Before : s_Path[Math.Min(FingerFrame, s_Path.Length - 1)];
		public static int touchCount => 0;

		/// <summary>Unity throws for an index past touchCount, which is always 0 here.</summary>
		public static Touch GetTouch(int index) => throw new System.ArgumentException("Index out of bounds.");
	}

	public struct Touch
	{
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}
}
