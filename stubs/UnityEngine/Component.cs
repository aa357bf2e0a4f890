// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Component, the base of what a GameObject holds,
// and Behaviour, a component that can be enabled and disabled.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		/// <summary>The GameObject that AddComponent is creating a component for, so that constructors already see it.</summary>
		[ThreadStatic] internal static GameObject s_Constructing;
		internal GameObject m_GameObject;

		public Component() { m_GameObject = s_Constructing; }

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject?.m_Transform;
		internal override string GetName() { return m_GameObject != null ? m_GameObject.m_Name : m_Name; }
		internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.m_Name = value; else m_Name = value; }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { return m_GameObject.GetComponentInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_GameObject.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>(bool includeInactive = false) { return m_GameObject.GetComponentInParent<T>(includeInactive); }
		public Component GetComponentInParent(Type type, bool includeInactive = false) { return m_GameObject.GetComponentInParent(type, includeInactive); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInParent<T>(includeInactive); }
		public Component[] GetComponentsInParent(Type type, bool includeInactive = false) { return m_GameObject.GetComponentsInParent(type, includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		/// <summary>Enabling or disabling a MonoBehaviour on an active object runs its OnEnable or OnDisable; its coroutines keep running.</summary>
		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (this is MonoBehaviour mb && mb.m_Awoken && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy)
				{
					if (value)
						World.Enable(mb);
					else
						World.Disable(mb);
				}
			}
		}

		public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
	}
}
