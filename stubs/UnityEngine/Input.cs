// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Input. No keyboard, mouse or touch input ever
// arrives here (the start's typed clicks go through the EventSystem), so nothing is ever held or pressed.
namespace UnityEngine
{
	public static class Input
	{
		public static bool GetKey(KeyCode key) => false;
		public static bool GetKeyDown(KeyCode key) => false;
		public static bool GetMouseButton(int button) => false;
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;
		public static Vector3 mousePosition => Vector3.zero;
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
