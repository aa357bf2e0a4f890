// Stand-in for Unity's events (UnityEngine.Events): UnityAction and UnityEvent, lists of listeners that the
// code adds and removes at run time and that Invoke calls in the order they were added.
using System;
using System.Collections.Generic;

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

		public void AddListener(UnityAction call) { listeners.Add(call); }

		/// <summary>Removes every listener equal to <paramref name="call"/> (same method on the same target).</summary>
		public void RemoveListener(UnityAction call) { listeners.RemoveAll(l => l.Equals(call)); }

		public void RemoveAllListeners() { listeners.Clear(); }

		/// <summary>Calls the listeners added so far; a listener added or removed during the call takes effect next time.</summary>
		public void Invoke()
		{
			foreach (UnityAction listener in listeners.ToArray())
				listener();
		}
	}

	/// <summary>An event with one argument.</summary>
	[Serializable]
	public class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

		/// <summary>Removes every listener equal to <paramref name="call"/> (same method on the same target).</summary>
		public void RemoveListener(UnityAction<T0> call) { listeners.RemoveAll(l => l.Equals(call)); }

		public void RemoveAllListeners() { listeners.Clear(); }

		/// <summary>Calls the listeners added so far; a listener added or removed during the call takes effect next time.</summary>
		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> listener in listeners.ToArray())
				listener(arg0);
		}
	}
}
