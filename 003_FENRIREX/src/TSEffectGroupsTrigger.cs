using System.Collections.Generic;
using UnityEngine;

namespace FENRIREX
{
	/// <summary>
	/// Plays a set of effects groups together from one call, e.g. an animation event or a popup.
	/// </summary>
	[AddComponentMenu("FENRIREX/TS Effect Groups Trigger")]
	public class TSEffectGroupsTrigger : MonoBehaviour
	{
		public List<TSEffectsGroup> effectsGroups = new List<TSEffectsGroup>();

		/// <summary>
		/// Plays every group in the list, forward or in reverse; missing entries are skipped.
		/// </summary>
		public void Trigger(bool forward)
		{
			for (int i = 0; i < effectsGroups.Count; i++)
			{
				if (effectsGroups[i] != null)
					effectsGroups[i].Play(forward);
			}
		}
	}
}
