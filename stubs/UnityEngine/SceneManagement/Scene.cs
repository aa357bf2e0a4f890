// Stand-in for UnityEngine.SceneManagement (Unity is the host and is not rebuilt): Scene, a handle to a loaded (or
// loading, or unloaded) scene, and the scene's own record.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	internal sealed class SceneData
	{
		internal string name;
		internal int handle;
		internal int buildIndex;
		internal bool isLoaded;
		internal readonly List<GameObject> roots = new List<GameObject>();
	}

	public struct Scene : IEquatable<Scene>
	{
		internal readonly SceneData m_Data;
		internal Scene(SceneData data) { m_Data = data; }

		internal int handle => m_Data?.handle ?? 0;
		public string name => m_Data?.name;
		public int buildIndex => m_Data?.buildIndex ?? -1;
		public bool isLoaded => m_Data != null && m_Data.isLoaded;

		/// <summary>The scene's root objects (empty for an invalid scene).</summary>
		public GameObject[] GetRootGameObjects() { return m_Data?.roots.ToArray() ?? new GameObject[0]; }

		public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
		public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
		public bool Equals(Scene other) { return handle == other.handle; }
		public override bool Equals(object other) { return other is Scene s && Equals(s); }
		public override int GetHashCode() { return handle; }
	}

	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1,
	}
}
