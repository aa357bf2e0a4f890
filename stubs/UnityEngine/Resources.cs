// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Resources, reading the Resources folder beside the
// assembly (each part's Resources folder is copied there). "a/b" is the file Resources/a/b.* : a TextAsset for a text
// or data file, a ScriptableObject from b.json (its serialized fields), a prefab (a GameObject or one of its components)
// from the builder the host registered for the path (EngineLoop.RegisterPrefab; the prefab files are not in the tree).
// Anything else (sprites) is not there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>The prefab builders by path, and the prefab each made (made again once it is destroyed).</summary>
		internal static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		/// <summary>The file for a resource path, whatever its extension, or null.</summary>
		static string FindFile(string path)
		{
			string full = Path.Combine(Root, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
				return null;
			string file = Path.GetFileName(full);
			return Directory.GetFiles(dir, file + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == file).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		static Object Load(string path, Type type)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				string json = FindFile(path) is string f && f.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ? f : null;
				if (json == null)
					return null;
				ScriptableObject so = ScriptableObject.CreateInstance(type);
				JsonUtility.FromJsonOverwrite(File.ReadAllText(json), so);
				so.name = Path.GetFileName(path);
				return so;
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (!builders.TryGetValue(path, out Func<GameObject> build))
					return null;
				if (!prefabs.TryGetValue(path, out GameObject prefab) || prefab == null)
					prefabs[path] = prefab = build();
				return type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
			}
			if (!type.IsAssignableFrom(typeof(TextAsset)))
				return null;
			string file = FindFile(path);
			return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
		}

		/// <summary>Nothing is kept after a load, so there is nothing to free.</summary>
		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			op.Complete();
			return op;
		}
	}

	/// <summary>A text or data file from Resources.</summary>
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public string text => new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF');
	}
}
