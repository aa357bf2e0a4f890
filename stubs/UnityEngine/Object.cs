// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Object, the base of every engine object: a
// destroyed object compares equal to null, as in Unity; Instantiate, Destroy, DontDestroyOnLoad and FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceId;
		internal readonly int m_InstanceID = --nextInstanceId;
		internal bool m_Destroyed;
		internal string m_Name = "";

		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		public override int GetHashCode() { return m_InstanceID; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && m_Destroyed; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent); }
		/// <summary>A root clone placed at <paramref name="position"/> with <paramref name="rotation"/>.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Cloner.Instantiate(original, null);
			Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
			if (t != null)
				t.SetPositionAndRotation(position, rotation);
			return clone;
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

		/// <summary>Destroyed at the end of the current frame (after <paramref name="t"/> seconds of game time when given).</summary>
		public static void Destroy(Object obj) { World.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { World.Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { World.DestroyNow(obj); }

		/// <summary>Moves a root GameObject (or the one a component sits on) into the scene that is never unloaded.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null)
				return;
			if (go.m_Transform.m_Parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			SceneManagement.SceneManager.MoveRoot(go, SceneManagement.SceneManager.DontDestroyScene);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			return all.Length > 0 ? (T)all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }

		/// <summary>The GameObjects active in the hierarchy, or their components, of that type in the loaded scenes.</summary>
		static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject root in SceneManagement.SceneManager.LoadedRoots())
			{
				if (root.activeInHierarchy)
					Collect(root, type, found);
			}
			return found.ToArray();
		}

		static void Collect(GameObject go, Type type, List<Object> found)
		{
			if (type.IsInstanceOfType(go))
				found.Add(go);
			foreach (Component c in go.m_Components)
			{
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
					found.Add(c);
			}
			foreach (Transform child in go.m_Transform.m_Children)
			{
				if (child.m_GameObject.m_ActiveSelf)
					Collect(child.m_GameObject, type, found);
			}
		}
	}
}
