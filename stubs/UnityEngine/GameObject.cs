// Stand-in for UnityEngine (Unity is the host and is not rebuilt): GameObject, a node of a scene holding a Transform
// and components. A new GameObject is a root of the scene being built, else of the active scene.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal Transform m_Transform;
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		/// <summary>The scene of a root object (children answer their root's).</summary>
		internal SceneManagement.SceneData m_Scene;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Type.EmptyTypes) { }

		public GameObject(string name, params Type[] components)
		{
			m_Name = name;
			m_Transform = Array.Exists(components, t => typeof(RectTransform).IsAssignableFrom(t)) ? new RectTransform() : new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			SceneManagement.SceneManager.AddNewRoot(this);
			foreach (Type t in components)
			{
				if (!typeof(Transform).IsAssignableFrom(t))
					AddComponent(t);
			}
		}

		public Transform transform => m_Transform;
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public SceneManagement.Scene scene => new SceneManagement.Scene(m_Transform.root.m_GameObject.m_Scene);

		public bool activeSelf => m_ActiveSelf;

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
						return false;
				}
				return !m_Destroyed;
			}
		}

		/// <summary>Activating runs Awake/OnEnable of the behaviours that become active; deactivating runs OnDisable and stops their coroutines.</summary>
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (was != now)
			{
				if (now)
					World.Activate(this);
				else
					World.Deactivate(this);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>
		/// Adds the component (and the ones its [RequireComponent] names), its serialized fields filled as Unity's serializer
		/// fills them; Awake and OnEnable run now when the object is active in the hierarchy.
		/// </summary>
		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
					return m_Transform.ReplaceWithRectTransform();
				return componentType.IsInstanceOfType(m_Transform) ? m_Transform : null;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes<RequireComponent>(true))
			{
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (t != null && GetComponent(t) == null)
						AddComponent(t);
				}
			}
			Component c = AddComponentInternal(componentType);
			SerializedFields.FillNulls(c);
			if (c is MonoBehaviour mb && activeInHierarchy)
				World.Wake(mb);
			return c;
		}

		/// <summary>Creates the component on this object without sending any message.</summary>
		internal Component AddComponentInternal(Type componentType)
		{
			Component.s_Constructing = this;
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(componentType, true);
			}
			finally
			{
				Component.s_Constructing = null;
			}
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is MonoBehaviour mb)
				World.Register(mb);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T t)
					return t;
			}
			return default;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in m_Components)
			{
				if (c is T t)
					list.Add(t);
			}
			return list.ToArray();
		}

		public Component[] GetComponents(Type type) { return m_Components.FindAll(type.IsInstanceOfType).ToArray(); }

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default;
		}

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			Component[] all = GetComponentsInChildren(type, includeInactive);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>This object's and its descendants' components, depth first; inactive objects only when asked.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			CollectInChildren(this, includeInactive, list);
			return list.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			CollectInChildren(this, includeInactive, list);
			return list.FindAll(type.IsInstanceOfType).ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.m_Components)
			{
				if (c is T t)
					list.Add(t);
			}
			foreach (Transform child in go.m_Transform.m_Children)
				CollectInChildren(child.m_GameObject, includeInactive, list);
		}

		public T GetComponentInParent<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInParent<T>(includeInactive);
			return all.Length > 0 ? all[0] : default;
		}

		public Component GetComponentInParent(Type type, bool includeInactive = false)
		{
			Component[] all = GetComponentsInParent(type, includeInactive);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>This object's and its ancestors' components, nearest first; inactive objects only when asked.</summary>
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!includeInactive && !t.m_GameObject.activeInHierarchy)
					continue;
				foreach (Component c in t.m_GameObject.m_Components)
				{
					if (c is T found)
						list.Add(found);
				}
			}
			return list.ToArray();
		}

		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			return Array.FindAll(GetComponentsInParent<Component>(includeInactive), type.IsInstanceOfType);
		}

		/// <summary>The active GameObject with that name (or path "a/b") in the loaded scenes, or null.</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject root in SceneManagement.SceneManager.LoadedRoots())
			{
				if (!root.m_ActiveSelf)
					continue;
				GameObject found = FindBelow(root, parts, 0, name.StartsWith("/"));
				if (found != null)
					return found;
			}
			return null;
		}

		static GameObject FindBelow(GameObject go, string[] parts, int index, bool rootedOnly)
		{
			if (go.m_Name == parts[index])
			{
				if (index == parts.Length - 1)
					return go;
				foreach (Transform child in go.m_Transform.m_Children)
				{
					if (!child.m_GameObject.m_ActiveSelf)
						continue;
					GameObject found = FindBelow(child.m_GameObject, parts, index + 1, true);
					if (found != null)
						return found;
				}
			}
			if (rootedOnly || index > 0)
				return null;
			foreach (Transform child in go.m_Transform.m_Children)
			{
				if (!child.m_GameObject.m_ActiveSelf)
					continue;
				GameObject found = FindBelow(child.m_GameObject, parts, 0, false);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
