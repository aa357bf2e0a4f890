// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Material, a shader with property values. The values
// are kept by property id; a material has a property once a value has been set on it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<int, object> properties = new Dictionary<int, object>();
		readonly HashSet<string> keywords = new HashSet<string>();
		static readonly int MainTex = Shader.PropertyToID("_MainTex");
		static readonly int ColorId = Shader.PropertyToID("_Color");

		public Material(Shader shader) { this.shader = shader; name = string.Empty; }

		/// <summary>A copy of <paramref name="source"/>: its shader, values, keywords and name.</summary>
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			foreach (var pair in source.properties) properties[pair.Key] = pair.Value;
			keywords.UnionWith(source.keywords);
		}

		public Shader shader { get; set; }

		public Color color { get => GetColor(ColorId); set => SetColor(ColorId, value); }
		public Texture mainTexture { get => GetTexture(MainTex); set => SetTexture(MainTex, value); }

		public bool HasProperty(string name) => properties.ContainsKey(Shader.PropertyToID(name));

		public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
		public void SetColor(int nameID, Color value) => properties[nameID] = value;
		public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
		public Color GetColor(int nameID) => properties.TryGetValue(nameID, out object v) && v is Color c ? c : default;

		public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
		public void SetFloat(int nameID, float value) => properties[nameID] = value;
		public float GetFloat(string name) => properties.TryGetValue(Shader.PropertyToID(name), out object v) && v is float f ? f : 0f;

		/// <summary>Ints are stored as floats, as Unity does.</summary>
		public void SetInt(string name, int value) => SetFloat(name, value);

		public void SetMatrix(int nameID, Matrix4x4 value) => properties[nameID] = value;

		public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
		public void SetTexture(int nameID, Texture value) => properties[nameID] = value;
		Texture GetTexture(int nameID) => properties.TryGetValue(nameID, out object v) ? v as Texture : null;

		public void EnableKeyword(string keyword) => keywords.Add(keyword);
		public void DisableKeyword(string keyword) => keywords.Remove(keyword);
	}
}
