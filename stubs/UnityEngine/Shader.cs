// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Shader, property ids and global values.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		static readonly Dictionary<int, Vector4> globalVectors = new Dictionary<int, Vector4>();
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		Shader() { }

		/// <summary>The shader of that name; every name is known here, since nothing is compiled or drawn.</summary>
		public static Shader Find(string name)
		{
			lock (shaders)
			{
				if (!shaders.TryGetValue(name, out Shader shader))
					shaders.Add(name, shader = new Shader { name = name });
				return shader;
			}
		}

		/// <summary>A stable id per property name, the same for the whole run.</summary>
		public static int PropertyToID(string name)
		{
			lock (ids)
			{
				if (!ids.TryGetValue(name, out int id))
				{
					id = ids.Count + 1;
					ids.Add(name, id);
				}
				return id;
			}
		}

		public static void SetGlobalVector(int nameID, Vector4 value) { lock (globalVectors) globalVectors[nameID] = value; }
	}
}
