/*
 * Answers platform questions from Application.platform. Console means Xbox One or PS4, and PC is
 * anything else, so other platforms also count as PC. The S, X and Pro model checks always return
 * false. The editor check covers the Linux, Windows and macOS editors.
 */
using UnityEngine;

public class PlatformUtil
{
	public static bool IsConsole
	{
		get
		{
			return IsXboxOne || IsPS4;
		}
	}

	public static bool IsXboxOne
	{
		get
		{
			bool xbox = Application.platform == RuntimePlatform.XboxOne;
			return xbox;
		}
	}

	public static bool IsXboxOneS
	{
		get
		{
			return false;
		}
	}

	public static bool IsXboxOneX
	{
		get
		{
			return false;
		}
	}

	public static bool IsPS4
	{
		get
		{
			bool ps4 = Application.platform == RuntimePlatform.PS4;
			return ps4;
		}
	}

	public static bool IsPS4Pro
	{
		get
		{
			return false;
		}
	}

	public static bool IsPC
	{
		get
		{
			return !IsConsole;
		}
	}

	public static bool IsRunningInEditor
	{
		get
		{
			bool editor = Application.platform == RuntimePlatform.LinuxEditor;
			editor = editor || Application.platform == RuntimePlatform.WindowsEditor;
			editor = editor || Application.platform == RuntimePlatform.OSXEditor;
			return editor;
		}
	}
}
