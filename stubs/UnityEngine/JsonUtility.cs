// Stand-in for UnityEngine (Unity is the host and is not rebuilt): JsonUtility, with Unity's rules: the public and
// [SerializeField] instance fields (not [NonSerialized], no properties, no dictionaries), enums as numbers, engine
// objects as {"instanceID":n}; after reading, nested serializable objects, arrays and lists are never null.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	/// <summary>
	/// Converts objects to and from JSON text by reflection over the fields that
	/// SerializedFields.Fields lists, using System.Text.Json's writer and node parser. ToJson
	/// recurses through WriteObject and WriteValue, calling OnBeforeSerialize on receivers first,
	/// and writes objects nested more than ten levels down with no fields. FromJson builds a new
	/// instance with SerializedFields.New, while FromJsonOverwrite reuses the given one. Both hand
	/// the parsed object to Read, which sets each listed field from its JSON value, or keeps it
	/// when the JSON lacks it, though a missing nested object, array or list is created empty; Read
	/// then calls OnAfterDeserialize. Engine-object fields are written as instance IDs but are left
	/// unchanged on reading.
	/// </summary>
	public static class JsonUtility
	{
		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
				return "";
			using (var stream = new MemoryStream())
			{
				using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					WriteObject(w, obj, obj.GetType(), 0);
				return System.Text.Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void WriteObject(Utf8JsonWriter w, object obj, Type type, int depth)
		{
			(obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
			w.WriteStartObject();
			if (depth <= 10)
			{
				foreach (FieldInfo f in SerializedFields.Fields(type, false))
				{
					w.WritePropertyName(f.Name);
					WriteValue(w, f.GetValue(obj), f.FieldType, depth);
				}
			}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, object value, Type type, int depth)
		{
			if (typeof(Object).IsAssignableFrom(type))
			{
				w.WriteStartObject();
				w.WriteNumber("instanceID", value is Object o && o ? o.m_InstanceID : 0);
				w.WriteEndObject();
			}
			else if (type == typeof(string))
				w.WriteStringValue((string)value ?? "");
			else if (type == typeof(bool))
				w.WriteBooleanValue((bool)value);
			else if (type.IsEnum)
				w.WriteNumberValue(Convert.ToInt64(value));
			else if (type == typeof(float) || type == typeof(double))
			{
				double d = Convert.ToDouble(value);
				if (double.IsNaN(d) || double.IsInfinity(d))
					w.WriteRawValue(d.ToString(CultureInfo.InvariantCulture), true);
				else if (type == typeof(float))
					w.WriteNumberValue((float)value);
				else
					w.WriteNumberValue(d);
			}
			else if (type == typeof(ulong))
				w.WriteNumberValue((ulong)value);
			else if (type.IsPrimitive)
				w.WriteNumberValue(Convert.ToInt64(value));
			else if (type.IsArray || SerializedFields.IsList(type))
			{
				Type e = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				w.WriteStartArray();
				if (value is IList list)
				{
					foreach (object item in list)
						WriteValue(w, item, e, depth);
				}
				w.WriteEndArray();
			}
			else
				WriteObject(w, value ?? SerializedFields.New(type), type, depth + 1);
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		/// <summary>A new object of that type with the JSON's fields; fields the JSON lacks keep their initial values.</summary>
		public static object FromJson(string json, Type type)
		{
			if (typeof(Object).IsAssignableFrom(type))
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			if (string.IsNullOrEmpty(json))
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			object obj = SerializedFields.New(type);
			Read(Parse(json), obj, type, 0);
			return obj;
		}

		/// <summary>Sets the fields named in the JSON on an existing object (a MonoBehaviour or ScriptableObject too).</summary>
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (objectToOverwrite == null)
				throw new ArgumentNullException(nameof(objectToOverwrite));
			if (!string.IsNullOrEmpty(json))
				Read(Parse(json), objectToOverwrite, objectToOverwrite.GetType(), 0);
		}

		static JsonObject Parse(string json)
		{
			try
			{
				return JsonNode.Parse(json, null, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }) as JsonObject
					?? throw new ArgumentException("JSON must represent an object type.");
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message);
			}
		}

		static void Read(JsonObject node, object obj, Type type, int depth)
		{
			foreach (FieldInfo f in SerializedFields.Fields(type, false))
			{
				object current = f.GetValue(obj);
				object value = node != null && node.TryGetPropertyValue(f.Name, out JsonNode v) ? ReadValue(v, f.FieldType, current, depth) : Fill(current, f.FieldType, depth);
				if (!typeof(Object).IsAssignableFrom(f.FieldType))
					f.SetValue(obj, value);
			}
			(obj as ISerializationCallbackReceiver)?.OnAfterDeserialize();
		}

		/// <summary>A value the JSON lacks: kept, but a missing nested object, array or list is created empty.</summary>
		static object Fill(object current, Type type, int depth)
		{
			if (current != null || type == typeof(string) || type.IsValueType || typeof(Object).IsAssignableFrom(type))
				return current;
			return ReadValue(null, type, null, depth);
		}

		static object ReadValue(JsonNode v, Type type, object current, int depth)
		{
			if (typeof(Object).IsAssignableFrom(type))
				return current;
			if (type == typeof(string))
				return v == null ? current : v is JsonValue sv && sv.TryGetValue(out string s) ? s : v.ToJsonString();
			if (type.IsEnum)
				return v is JsonValue ev && ev.TryGetValue(out string name) ? Enum.Parse(type, name) : Enum.ToObject(type, Convert.ToInt64(Number(v)));
			if (type == typeof(bool))
				return v is JsonValue bv && bv.TryGetValue(out bool b) ? b : Number(v) != 0;
			if (type.IsPrimitive && type != typeof(float) && type != typeof(double) && v is JsonValue lv && lv.TryGetValue(out long l))
				return Convert.ChangeType(l, type, CultureInfo.InvariantCulture);
			if (type.IsPrimitive)
				return Convert.ChangeType(type == typeof(float) || type == typeof(double) ? Number(v) : Math.Round(Number(v)), type, CultureInfo.InvariantCulture);
			if (type.IsArray || SerializedFields.IsList(type))
			{
				Type e = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				JsonArray items = v as JsonArray ?? new JsonArray();
				IList list = type.IsArray ? Array.CreateInstance(e, items.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < items.Count; i++)
				{
					object item = ReadValue(items[i], e, null, depth);
					if (type.IsArray)
						list[i] = item;
					else
						list.Add(item);
				}
				return list;
			}
			if (depth > 10)
				return current;
			object target = current ?? SerializedFields.New(type);
			Read(v as JsonObject, target, type, depth + 1);
			return target;
		}

		static double Number(JsonNode v)
		{
			if (v is JsonValue jv)
			{
				if (jv.TryGetValue(out double d))
					return d;
				if (jv.TryGetValue(out string s) && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					return d;
				if (jv.TryGetValue(out bool b))
					return b ? 1 : 0;
			}
			return 0;
		}
	}
}
