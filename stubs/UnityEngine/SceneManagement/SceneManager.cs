// Stand-in for UnityEngine.SceneManagement (Unity is the host and is not rebuilt): SceneManager. A scene is loaded by
// running the builder registered for its name (EngineLoop.RegisterScene; none: a scene not in the build, an error),
// which creates its root objects. LoadScene completes at the start of the next frame, LoadSceneAsync and
// UnloadSceneAsync at the end of it.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		sealed class Request
		{
			public SceneData scene;
			public LoadSceneMode mode;
			public AsyncOperation operation;
			public bool unload;
			public int frame;
		}

		/// <summary>The scenes loaded or loading, in load order (without the DontDestroyOnLoad scene).</summary>
		static readonly List<SceneData> scenes = new List<SceneData>();
		static readonly List<Request> requests = new List<Request>();
		internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		/// <summary>Scene names by build index: the order in which they were first loaded (index 0 is the first scene the start loads).</summary>
		static readonly List<string> buildOrder = new List<string>();
		static SceneData active;
		static SceneData building;
		static SceneData dontDestroy;
		static int nextHandle;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		static SceneData NewScene(string name)
		{
			if (!buildOrder.Contains(name))
				buildOrder.Add(name);
			return new SceneData { name = name, handle = ++nextHandle, buildIndex = buildOrder.IndexOf(name) };
		}

		/// <summary>The scene that is never unloaded.</summary>
		internal static SceneData DontDestroyScene => dontDestroy ??= new SceneData { name = "DontDestroyOnLoad", handle = ++nextHandle, buildIndex = -1, isLoaded = true };

		public static int sceneCount => scenes.Count;
		public static Scene GetSceneAt(int index) { return new Scene(scenes[index]); }
		public static Scene GetActiveScene() { return new Scene(active); }

		public static bool SetActiveScene(Scene scene)
		{
			if (scene.m_Data == null || !scene.m_Data.isLoaded || !scenes.Contains(scene.m_Data))
				return false;
			active = scene.m_Data;
			return true;
		}

		/// <summary>The first loaded (or loading) scene of that name; an invalid Scene when there is none.</summary>
		public static Scene GetSceneByName(string name) { return new Scene(scenes.Find(s => s.name == name)); }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Load(sceneName, mode, null); }
		public static void LoadScene(int sceneBuildIndex) { Load(NameAt(sceneBuildIndex), LoadSceneMode.Single, null); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Load(sceneName, mode, new AsyncOperation()); }

		public static AsyncOperation UnloadSceneAsync(string sceneName) { return Unload(scenes.Find(s => s.name == sceneName)); }
		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return Unload(scenes.Find(s => s.buildIndex == sceneBuildIndex)); }
		public static AsyncOperation UnloadSceneAsync(Scene scene) { return Unload(scenes.Contains(scene.m_Data) ? scene.m_Data : null); }

		public static void MoveGameObjectToScene(GameObject go, Scene scene)
		{
			if (go.m_Transform.m_Parent != null || scene.m_Data == null || !scene.m_Data.isLoaded)
			{
				Debug.LogError("MoveGameObjectToScene: the object must be a root and the scene loaded.");
				return;
			}
			MoveRoot(go, scene.m_Data);
		}

		static string NameAt(int buildIndex)
		{
			if (buildIndex < 0 || buildIndex >= buildOrder.Count)
				throw new ArgumentException("Scene with build index " + buildIndex + " couldn't be loaded.");
			return buildOrder[buildIndex];
		}

		/// <summary>Requests the load; a name with no builder is a scene not in the build: an error, nothing loads (no operation).</summary>
		static AsyncOperation Load(string name, LoadSceneMode mode, AsyncOperation operation)
		{
			if (!builders.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			var scene = NewScene(name);
			scenes.Add(scene);
			requests.Add(new Request { scene = scene, mode = mode, operation = operation, frame = EngineLoop.s_FrameCount });
			return operation;
		}

		static AsyncOperation Unload(SceneData scene)
		{
			if (scene == null)
			{
				Debug.LogError("Scene to unload is invalid");
				return null;
			}
			var operation = new AsyncOperation();
			requests.Add(new Request { scene = scene, operation = operation, unload = true });
			return operation;
		}

		/// <summary>
		/// Completes the requests that are due: at the start of a frame the LoadScene calls; at its end the async loads
		/// requested in an earlier frame, and the unloads.
		/// </summary>
		internal static void ProcessRequests(bool endOfFrame)
		{
			foreach (Request r in requests.ToArray())
			{
				bool due = endOfFrame ? r.unload || (r.operation != null && r.frame < EngineLoop.s_FrameCount) : r.operation == null;
				if (!due || !requests.Remove(r))
					continue;
				if (r.unload)
					UnloadNow(r.scene);
				else if (scenes.Contains(r.scene))
					LoadNow(r.scene, r.mode);
				r.operation?.Complete();
			}
		}

		static void LoadNow(SceneData scene, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (SceneData other in scenes.ToArray())
				{
					if (other != scene && other.isLoaded)
						UnloadNow(other);
				}
			}
			building = scene;
			try
			{
				if (builders.TryGetValue(scene.name, out Action build))
					build();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				building = null;
			}
			scene.isLoaded = true;
			if (active == null || !active.isLoaded || mode == LoadSceneMode.Single)
				active = scene;
			if (sceneLoaded != null)
			{
				foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
				{
					try
					{
						handler(new Scene(scene), mode);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}
		}

		/// <summary>Destroys the scene's objects now and drops it from the loaded scenes.</summary>
		static void UnloadNow(SceneData scene)
		{
			scenes.Remove(scene);
			foreach (GameObject root in scene.roots.ToArray())
				World.DestroyNow(root);
			scene.isLoaded = false;
			if (active == scene)
				active = scenes.Find(s => s.isLoaded);
		}

		/// <summary>A new GameObject is a root of the scene being built, else of the active scene (an untitled one when none is loaded).</summary>
		internal static void AddNewRoot(GameObject go)
		{
			SceneData target = building ?? active;
			if (target == null)
			{
				target = new SceneData { name = "Untitled", handle = ++nextHandle, buildIndex = -1, isLoaded = true };
				scenes.Add(target);
				active = target;
			}
			MoveRoot(go, target);
		}

		internal static void MoveRoot(GameObject go, SceneData scene)
		{
			go.m_Scene?.roots.Remove(go);
			go.m_Scene = scene;
			scene.roots.Add(go);
		}

		/// <summary>The root objects of the loaded scenes and of the DontDestroyOnLoad scene.</summary>
		internal static List<GameObject> LoadedRoots()
		{
			var roots = new List<GameObject>();
			foreach (SceneData s in scenes)
			{
				if (s.isLoaded)
					roots.AddRange(s.roots);
			}
			if (dontDestroy != null)
				roots.AddRange(dontDestroy.roots);
			return roots;
		}

		/// <summary>Destroys every object in every scene and forgets the scenes, the requests and the builders.</summary>
		internal static void Reset()
		{
			var all = new List<SceneData>(scenes);
			if (dontDestroy != null)
				all.Add(dontDestroy);
			foreach (SceneData s in all)
			{
				foreach (GameObject root in s.roots.ToArray())
					World.DestroyNow(root);
				s.isLoaded = false;
			}
			scenes.Clear();
			requests.Clear();
			builders.Clear();
			buildOrder.Clear();
			active = building = dontDestroy = null;
		}
	}
}
