// The start: plays Unity's part for the game's scripts. It registers a builder per scene the code loads (the scene
// files are not in the tree), loads the first scene, drives the frame loop paced to real time and reads commands
// from standard input: the touch screen's stand-in (click, drag, type) and the debug console.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;

public static partial class Program
{
	/// <summary>The first scene, whose LaunchSceneScript drives the boot.</summary>
	public const string LaunchScene = "LaunchScene";

	/// <summary>
	/// Usage: start [--linger SECONDS] [--fast]. At the end of input the frames keep running until nothing was typed
	/// for SECONDS (default 5), so piped commands can finish, then the app loses the focus and quits; --fast runs
	/// frames as fast as they go instead of at real time.
	/// </summary>
	public static int Main(string[] args)
	{
		double linger = 5;
		bool paced = true;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--linger" && i + 1 < args.Length)
				linger = double.Parse(args[++i], CultureInfo.InvariantCulture);
			else if (args[i] == "--fast")
				paced = false;
		}

		RegisterScenes();
		UnityEngine.SceneManagement.SceneManager.LoadScene(LaunchScene);

		var lines = new ConcurrentQueue<string>();
		bool inputEnded = false;
		var reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				lines.Enqueue(line);
			inputEnded = true;
		}) { IsBackground = true };
		reader.Start();

		var clock = Stopwatch.StartNew();
		double lastInput = 0;
		double nextFrame = 0;
		while (!EngineLoop.QuitRequested)
		{
			// A line waits while the finger is on the screen, so that what it touches comes first.
			while (!Input.touching && lines.TryDequeue(out string line))
			{
				HandleLine(line);
				lastInput = clock.Elapsed.TotalSeconds;
			}
			if (inputEnded && lines.IsEmpty && clock.Elapsed.TotalSeconds - lastInput > linger)
			{
				// The player leaves: the app loses the focus, as a device's does when it goes to the background.
				EngineLoop.Focus(false);
				break;
			}
			EngineLoop.Step();
			if (paced)
			{
				nextFrame += EngineLoop.FrameSeconds;
				double wait = nextFrame - clock.Elapsed.TotalSeconds;
				if (wait > 0)
					Thread.Sleep(TimeSpan.FromSeconds(wait));
				else
					nextFrame = clock.Elapsed.TotalSeconds;
			}
		}
		Application.Quit();
		return 0;
	}

	/// <summary>
	/// One typed line: "click NAME" presses the button, toggle or pointer handler that goes by NAME (see Pressables),
	/// else taps the object named NAME that the finger can touch (see Touchables); "drag FROM TO" puts the finger down
	/// on FROM, moves it to TO and lifts it; "type NAME TEXT" enters TEXT (without TEXT: an empty text) into the input
	/// field that goes by NAME; any other line goes to the debug console. A name that can't be pressed or touched now
	/// prints the names that can.
	/// </summary>
	public static void HandleLine(string line)
	{
		line = line.Trim();
		if (line.Length == 0)
			return;
		string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (words[0])
			{
				case "click":
					if (words.Length < 2 || !(Press(line.Substring(6).Trim()) || Touch(line.Substring(6).Trim())))
						PrintPressable();
					break;
				case "drag":
					if (words.Length < 3 || !Touch(words[1], words[2]))
						PrintPressable();
					break;
				case "type":
					if (words.Length < 2 || !EventSystem.Type(Pressables().Find(p => p.name == words[1]).target, words.Length > 2 ? words[2] : string.Empty))
						PrintPressable();
					break;
				default:
					Opencoding.Console.DebugConsole.RunCommand(line);
					break;
			}
		}
		catch (Exception e)
		{
			// As in Unity, an exception in a handler is logged and the frame loop goes on.
			UnityEngine.Debug.LogException(e);
		}
	}

	static void PrintPressable()
	{
		string[] names = Pressables().Select(p => p.name).OrderBy(n => n, StringComparer.Ordinal).ToArray();
		Console.WriteLine("Can be pressed now: " + (names.Length == 0 ? "(nothing)" : string.Join(", ", names)));
		string[] touchable = Touchables().Select(t => t.name + PlayersOn(t.collider)).Distinct().ToArray();
		if (touchable.Length > 0)
			Console.WriteLine("Can be touched now: " + string.Join(", ", touchable));
	}

	/// <summary>Presses the object that goes by <paramref name="name"/> (see Pressables); false when none does.</summary>
	static bool Press(string name)
	{
		GameObject target = Pressables().Find(p => p.name == name).target;
		return target != null && EventSystem.Press(target);
	}

	/// <summary>
	/// The objects that can be pressed now, by the names a player types: an object's own name, or, where other
	/// pressable objects have the same name, "ANCESTOR/NAME" with its nearest ancestor whose name none of the others
	/// has as high above it (the main tabs' "PlayScreenTab/OnPressButton"); the clones of one prefab, whose names all
	/// agree, go by their order on the screen, "NAME#2" (a tab bar's second tab).
	/// </summary>
	static List<(string name, GameObject target)> Pressables()
	{
		var named = new List<(string, GameObject)>();
		foreach (IGrouping<string, GameObject> group in EventSystem.PressableObjects().OrderBy(ScreenOrder, StringComparer.Ordinal).GroupBy(go => go.name))
		{
			GameObject[] same = group.ToArray();
			int clone = 0;
			foreach (GameObject go in same)
			{
				string name = same.Length == 1 ? group.Key : null;
				int height = 1;
				for (Transform a = go.transform.parent; a != null && name == null; a = a.parent, height++)
				{
					if (!same.Any(other => other != go && Above(other.transform, height)?.name == a.name))
						name = a.name + "/" + group.Key;
				}
				named.Add((name ?? group.Key + "#" + ++clone, go));
			}
		}
		return named;
	}

	/// <summary>The ancestor <paramref name="height"/> levels above <paramref name="t"/>, or null.</summary>
	static Transform Above(Transform t, int height)
	{
		for (; t != null && height > 0; height--)
			t = t.parent;
		return t;
	}

	/// <summary>An object's place in its hierarchy (its and its ancestors' sibling indices), which orders a layout's cells as they show.</summary>
	static string ScreenOrder(GameObject go)
	{
		string order = "";
		for (Transform t = go.transform; t.parent != null; t = t.parent)
		{
			int index = 0;
			while (t.parent.GetChild(index) != t)
				index++;
			order = index.ToString("D4", CultureInfo.InvariantCulture) + "." + order;
		}
		return order;
	}

	/// <summary>
	/// What the finger can touch now: the active colliders in the board camera's view, each at its screen point. A
	/// board tile's collider goes by the tile's place as the game writes it (Tile.TileLocationToString, "x.y"): the
	/// tiles are clones of one prefab, so their objects share one name. Any other goes by its object's name.
	/// </summary>
	static List<(string name, Collider collider, Vector3 point)> Touchables()
	{
		var found = new List<(string, Collider, Vector3)>();
		Camera camera = MapCameraManager.Instance.GetMainCamera();
		if (camera == null)
			return found;
		foreach (Collider collider in UnityEngine.Object.FindObjectsOfType<Collider>())
		{
			Vector3 point = camera.WorldToScreenPoint(collider.transform.position);
			if (point.z <= 0f || point.x < 0f || point.y < 0f || point.x > camera.pixelWidth || point.y > camera.pixelHeight)
				continue;
			VisualTileCollider tile = collider.GetComponent<VisualTileCollider>();
			found.Add((tile != null && tile.Owner.tile != null ? tile.Owner.tile.TileLocationToString() : collider.gameObject.name, collider, point));
		}
		return found;
	}

	/// <summary>The players standing on a tile's collider, as the board would show them: " (NAME, ...)", or "".</summary>
	static string PlayersOn(Collider collider)
	{
		VisualTileCollider tile = collider.GetComponent<VisualTileCollider>();
		string[] players = tile == null || tile.Owner.tile == null ? new string[0]
			: tile.Owner.tile.boardObjects.OfType<PlayerObject>().Select(p => p.playerData.nickName).ToArray();
		return players.Length == 0 ? "" : " (" + string.Join(", ", players) + ")";
	}

	/// <summary>
	/// Puts the finger down on the first named object, moves it over the others and lifts it on the last (one name is
	/// a tap). False, with no touch, when a name is not among the Touchables.
	/// </summary>
	static bool Touch(params string[] names)
	{
		var touchables = Touchables();
		var points = new Vector3[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			int index = touchables.FindIndex(t => t.name == names[i]);
			if (index < 0)
				return false;
			points[i] = touchables[index].point;
		}
		Input.Touch(points);
		return true;
	}
}
