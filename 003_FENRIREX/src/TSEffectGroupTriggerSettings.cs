/*
 * Asset naming the single event that triggers an effect group, and whether the opposite event
 * plays it backward.
 */
using UnityEngine;

namespace FENRIREX
{
	[CreateAssetMenu(menuName = "FENRIREX/TSEffectGroup Trigger Settings", fileName = "TSEffectGroup Trigger Settings")]
	public class TSEffectGroupTriggerSettings : ScriptableObject
	{
		public CustomEventTriggerType triggerCondition;
		public bool alsoPlayReverse;

		/// <summary>
		/// Returns true to play forward. Returns false to play in reverse, only when
		/// alsoPlayReverse is set. Returns null when neither type matches.
		/// </summary>
		public bool? GetPlayDirection(CustomEventTriggerType primaryType, CustomEventTriggerType reverseType)
		{
			if (triggerCondition == primaryType)
			{
				return true;
			}
			else if (alsoPlayReverse && triggerCondition == reverseType)
			{
				return false;
			}

			return null;
		}

		/// <summary>
		/// One-way overload for events with no opposite, such as click; it never yields reverse.
		/// </summary>
		public bool? GetPlayDirection(CustomEventTriggerType primaryType)
		{
			if (triggerCondition == primaryType)
			{
				return true;
			}

			return null;
		}
	}
}
