// Stand-in for UnityEngine (Unity is the host and is not rebuilt): PlayerPrefs, kept in one JSON file
// (PlayerPrefs.json) under the data folder (EngineLoop.PersistentDataPath), read on first use and written on Save and at quit.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly object gate = new object();
		/// <summary>Each value under its key, as int, float or string.</summary>
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath => Path.Combine(EngineLoop.ResolvedDataPath, "PlayerPrefs.json");

		/// <summary>The values, read from the file on first use; the file stores each key with a type prefix (i:, f:, s:).</summary>
		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null)
					return values;
				values = new Dictionary<string, object>();
				loadedFrom = FilePath;
				if (!File.Exists(loadedFrom))
					return values;
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(loadedFrom)))
				{
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					{
						string key = p.Name.Substring(2);
						switch (p.Name[0])
						{
							case 'i': values[key] = p.Value.GetInt32(); break;
							case 'f': values[key] = p.Value.GetSingle(); break;
							default: values[key] = p.Value.GetString(); break;
						}
					}
				}
				return values;
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			lock (gate)
				return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		}

		static void Set(string key, object value)
		{
			lock (gate)
				Values[key] = value;
		}

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static bool HasKey(string key)
		{
			lock (gate)
				return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			lock (gate)
				Values.Remove(key);
		}

		/// <summary>Writes the values to the file.</summary>
		public static void Save()
		{
			lock (gate)
			{
				if (values == null)
					return;
				using (var stream = new MemoryStream())
				{
					using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
					{
						w.WriteStartObject();
						foreach (KeyValuePair<string, object> kv in values)
						{
							switch (kv.Value)
							{
								case int i: w.WriteNumber("i:" + kv.Key, i); break;
								case float f: w.WriteNumber("f:" + kv.Key, f); break;
								default: w.WriteString("s:" + kv.Key, (string)kv.Value); break;
							}
						}
						w.WriteEndObject();
					}
					File.WriteAllBytes(loadedFrom, stream.ToArray());
				}
			}
		}

		/// <summary>Saves and forgets the values, so that the next use reads the file again (EngineLoop.Reset).</summary>
		internal static void Unload()
		{
			Save();
			lock (gate)
				values = null;
		}
	}
}
