// Stand-in for UnityEngine (Unity is the host and is not rebuilt): the immediate-mode GUI. OnGUI code draws nothing
// here, and no click ever reaches a GUI button.
namespace UnityEngine
{
	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { fontSize = other.fontSize; }

		public int fontSize { get; set; }
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle button { get; } = new GUIStyle();
		public GUIStyle label { get; } = new GUIStyle();
	}

	public static class GUI
	{
		public static GUISkin skin { get; set; } = new GUISkin();

		public static void Box(Rect position, string text) { }
		public static bool Button(Rect position, string text, GUIStyle style) => false;
		public static void Label(Rect position, string text, GUIStyle style) { }
	}
}
