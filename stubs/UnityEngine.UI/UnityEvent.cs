// Stand-in for Unity's events (UnityEngine.Events): UnityAction and UnityEvent, lists of listeners that the
// code adds and removes at run time and that Invoke calls in the order they were added. A UnityEvent (also one with
// an argument) holds the listeners that a scene or prefab file wires (persistent calls): they are serialized, so a
// clone keeps them, aimed at the clone's objects, and Invoke calls them first, as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>An event with no argument.</summary>
	[Serializable]
	public class UnityEvent
	{
		private readonly List<UnityAction> listeners = new List<UnityAction>();

		[SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		/// <summary>The number of listeners that the scene or prefab file wires.</summary>
		public int GetPersistentEventCount() { return m_PersistentCalls.Count; }

		/// <summary>Wires <paramref name="call"/> (a method of an engine object) as a scene or prefab file holds it (the
		/// editor's UnityEventTools.AddPersistentListener): the start lays out the scenes with it.</summary>
		public void AddPersistentListener(UnityAction call)
		{
			m_PersistentCalls.Add(new PersistentCall { m_Target = (UnityEngine.Object)call.Target, m_MethodName = call.Method.Name });
		}

		/// <summary>Wires <paramref name="call"/> with a fixed <paramref name="argument"/>, as a scene or prefab file holds
		/// it (the editor's UnityEventTools.AddIntPersistentListener).</summary>
		public void AddIntPersistentListener(UnityAction<int> call, int argument)
		{
			m_PersistentCalls.Add(new PersistentCall { m_Target = (UnityEngine.Object)call.Target, m_MethodName = call.Method.Name, m_HasIntArgument = true, m_IntArgument = argument });
		}

		/// <summary>Removes every listener equal to <paramref name="call"/> (same method on the same target).</summary>
		public void RemoveListener(UnityAction call) { listeners.RemoveAll(l => l.Equals(call)); }

		public void RemoveAllListeners() { listeners.Clear(); }

		/// <summary>Calls the listeners added so far; a listener added or removed during the call takes effect next time.</summary>
		public void Invoke()
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
				call.Invoke();
			foreach (UnityAction listener in listeners.ToArray())
				listener();
		}
	}

	/// <summary>A listener that a scene or prefab file wires: a method of an object, by name, parameterless, called
	/// with a fixed int, or (in an event with an argument) called with the event's argument. A destroyed target gets no
	/// call.</summary>
	[Serializable]
	public class PersistentCall
	{
		[SerializeField] internal UnityEngine.Object m_Target;
		[SerializeField] internal string m_MethodName;
		[SerializeField] internal bool m_HasIntArgument;
		[SerializeField] internal int m_IntArgument;
		[SerializeField] internal bool m_Dynamic;

		/// <summary>The target's method of that name taking these parameters (in its class or a base class); null when there is none or the target was destroyed.</summary>
		internal MethodInfo Method(params Type[] parameters)
		{
			for (Type t = m_Target == null ? null : m_Target.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo method = t.GetMethod(m_MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
				if (method != null)
					return method;
			}
			return null;
		}

		internal void Invoke()
		{
			MethodInfo method = Method(m_HasIntArgument ? new[] { typeof(int) } : Type.EmptyTypes);
			if (method != null && m_HasIntArgument)
				((UnityAction<int>)Delegate.CreateDelegate(typeof(UnityAction<int>), m_Target, method))(m_IntArgument);
			else if (method != null)
				((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), m_Target, method))();
		}
	}

	/// <summary>An event with one argument; the listeners a file wires take none.</summary>
	[Serializable]
	public class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		[SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

		/// <summary>Wires <paramref name="call"/> (a method of an engine object) to get the event's argument, as a scene or
		/// prefab file holds it (the editor's UnityEventTools.AddPersistentListener).</summary>
		public void AddPersistentListener(UnityAction<T0> call)
		{
			m_PersistentCalls.Add(new PersistentCall { m_Target = (UnityEngine.Object)call.Target, m_MethodName = call.Method.Name, m_Dynamic = true });
		}

		/// <summary>Wires the parameterless <paramref name="call"/>, as a scene or prefab file holds it (the editor's
		/// UnityEventTools.AddVoidPersistentListener).</summary>
		public void AddVoidPersistentListener(UnityAction call)
		{
			m_PersistentCalls.Add(new PersistentCall { m_Target = (UnityEngine.Object)call.Target, m_MethodName = call.Method.Name });
		}

		/// <summary>Removes every listener equal to <paramref name="call"/> (same method on the same target).</summary>
		public void RemoveListener(UnityAction<T0> call) { listeners.RemoveAll(l => l.Equals(call)); }

		public void RemoveAllListeners() { listeners.Clear(); }

		/// <summary>Calls the listeners added so far; a listener added or removed during the call takes effect next time.</summary>
		public void Invoke(T0 arg0)
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				MethodInfo method = call.m_Dynamic ? call.Method(typeof(T0)) : null;
				if (method != null)
					((UnityAction<T0>)Delegate.CreateDelegate(typeof(UnityAction<T0>), call.m_Target, method))(arg0);
				else if (!call.m_Dynamic)
					call.Invoke();
			}
			foreach (UnityAction<T0> listener in listeners.ToArray())
				listener(arg0);
		}
	}
}
