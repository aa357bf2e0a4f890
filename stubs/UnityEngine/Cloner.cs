// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Object.Instantiate, and the rules of which fields
// Unity serializes (shared with JsonUtility). A clone gets fresh components (so field initializers run) with their
// serialized fields copied; nested serializable objects, arrays and lists are copied, not shared, and references to
// objects inside the cloned tree point at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>();
			GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
			if (src == null)
			{
				var asset = (Object)SerializedFields.New(original.GetType());
				SerializedFields.CopyFields(original, asset, original.GetType(), map, 0);
				asset.m_Name = original.m_Name + "(Clone)";
				return asset;
			}
			var pairs = new List<(Component from, Component to)>();
			GameObject clone = CreateTree(src, map, pairs);
			clone.m_Name = src.m_Name + "(Clone)";
			foreach (var (from, to) in pairs)
			{
				SerializedFields.CopyFields(from, to, from.GetType(), map, 0);
				if (from is Behaviour b)
					((Behaviour)to).m_Enabled = b.m_Enabled;
			}
			if (parent != null)
				clone.m_Transform.SetParent(parent, false);
			clone.SetActive(src.m_ActiveSelf);
			return original is GameObject ? clone : map[original];
		}

		/// <summary>The copy of the tree, every object inactive-in-hierarchy (the root inactive), no message sent yet.</summary>
		static GameObject CreateTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(src.m_Name, src.m_Transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			go.m_ActiveSelf = false;
			go.tag = src.tag;
			go.layer = src.layer;
			Transform from = src.m_Transform, to = go.m_Transform;
			to.m_LocalPosition = from.m_LocalPosition;
			to.m_LocalRotation = from.m_LocalRotation;
			to.m_LocalScale = from.m_LocalScale;
			if (from is RectTransform rf && to is RectTransform rt)
			{
				rt.m_AnchorMin = rf.m_AnchorMin;
				rt.m_AnchorMax = rf.m_AnchorMax;
				rt.m_AnchoredPosition = rf.m_AnchoredPosition;
				rt.m_SizeDelta = rf.m_SizeDelta;
				rt.m_Pivot = rf.m_Pivot;
			}
			map[src] = go;
			map[from] = to;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform)
					continue;
				Component copy = go.AddComponentInternal(c.GetType());
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in from.m_Children)
			{
				GameObject childCopy = CreateTree(child.m_GameObject, map, pairs);
				childCopy.m_Transform.SetParent(to, false);
				childCopy.m_ActiveSelf = child.m_GameObject.m_ActiveSelf;
			}
			return go;
		}
	}

	/// <summary>Unity's serialization rules: which fields it keeps, and deep copies by them.</summary>
	internal static class SerializedFields
	{
		static readonly HashSet<Type> stopTypes = new HashSet<Type>
		{
			typeof(object), typeof(ValueType), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform),
		};

		static readonly Dictionary<(Type, bool), FieldInfo[]> fieldCache = new Dictionary<(Type, bool), FieldInfo[]>();

		/// <summary>The engine's own types (the stand-ins): a component's state is copied whole, as Unity copies its native components.</summary>
		internal static bool IsStandIn(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal); }

		internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		/// <summary>Whether Unity serializes a field of this type.</summary>
		internal static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsPointer || t.ContainsGenericParameters)
				return false;
			if (t.IsArray || IsList(t))
			{
				Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				return (!t.IsArray || t.GetArrayRank() == 1) && !e.IsArray && !IsList(e) && IsSerializable(e);
			}
			if (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal))
				return false;
			return t.IsSerializable || (t.IsValueType && IsStandIn(t));
		}

		/// <summary>
		/// The serialized fields of a type and its bases (below the engine's base classes): public or [SerializeField],
		/// not static, readonly, const or [NonSerialized], of a serializable type. With <paramref name="standInsWhole"/>,
		/// every such field of a stand-in type counts, public or not.
		/// </summary>
		internal static FieldInfo[] Fields(Type type, bool standInsWhole)
		{
			if (fieldCache.TryGetValue((type, standInsWhole), out FieldInfo[] cached))
				return cached;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && !stopTypes.Contains(t); t = t.BaseType)
			{
				bool whole = standInsWhole && IsStandIn(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || !IsSerializable(f.FieldType))
						continue;
					if (whole || f.IsPublic || f.CustomAttributes.Any(a => a.AttributeType.Name == "SerializeField"))
						list.Add(f);
				}
			}
			FieldInfo[] fields = list.ToArray();
			fieldCache[(type, standInsWhole)] = fields;
			return fields;
		}

		/// <summary>A new instance through its parameterless constructor (field initializers run), else a blank one.</summary>
		internal static object New(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		/// <summary>
		/// What Unity's serializer gives a new component: its serialized strings, arrays, lists and nested serializable
		/// objects are never null (empty ones where unset); engine object references stay null.
		/// </summary>
		internal static void FillNulls(object obj)
		{
			foreach (FieldInfo f in Fields(obj.GetType(), false))
			{
				if (f.GetValue(obj) == null && !typeof(Object).IsAssignableFrom(f.FieldType))
					f.SetValue(obj, Clone(null, f.FieldType, null, 0));
			}
		}

		internal static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
		{
			(src as ISerializationCallbackReceiver)?.OnBeforeSerialize();
			foreach (FieldInfo f in Fields(type, true))
				f.SetValue(dst, Clone(f.GetValue(src), f.FieldType, map, depth));
			(dst as ISerializationCallbackReceiver)?.OnAfterDeserialize();
		}

		/// <summary>
		/// A copy of a serialized value: engine objects are mapped to their clones (or kept); strings, arrays, lists and
		/// nested serializable objects are never null afterwards, as after Unity's serialization.
		/// </summary>
		internal static object Clone(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (typeof(Object).IsAssignableFrom(type))
				return value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value;
			if (type.IsPrimitive || type.IsEnum)
				return value;
			if (type == typeof(string))
				return value ?? "";
			if (type.IsArray)
			{
				Type e = type.GetElementType();
				var src = value as Array;
				Array arr = Array.CreateInstance(e, src?.Length ?? 0);
				for (int i = 0; i < arr.Length; i++)
					arr.SetValue(Clone(src.GetValue(i), e, map, depth), i);
				return arr;
			}
			if (IsList(type))
			{
				Type e = type.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(type);
				if (value is IList src)
				{
					foreach (object item in src)
						list.Add(Clone(item, e, map, depth));
				}
				return list;
			}
			if (type.IsValueType && value != null && IsStandIn(type))
				return value;
			if (depth > 10)
				return type.IsValueType ? value : null;
			object copy = type.IsValueType && value != null ? value : New(type);
			if (value != null)
				CopyFields(value, copy, type, map, depth + 1);
			return copy;
		}
	}
}
