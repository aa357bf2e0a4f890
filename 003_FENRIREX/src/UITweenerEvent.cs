using System;
using System.Collections.Generic;

namespace FENRIREX
{
	/// <summary>
	/// The finished event of a UITweener: listeners get the tween that finished.
	/// </summary>
	public class UITweenerEvent
	{
		private readonly List<Action<UITweener>> listeners = new List<Action<UITweener>> ();

		public void AddListener (Action<UITweener> listener)
		{
			listeners.Add (listener);
		}

		public void RemoveListener (Action<UITweener> listener)
		{
			listeners.Remove (listener);
		}

		/// <summary>
		/// Calls the listeners of the moment, so a listener may remove itself while it runs.
		/// </summary>
		public void Invoke (UITweener tweener)
		{
			foreach (Action<UITweener> listener in listeners.ToArray ())
				listener (tweener);
		}
	}
}
