/*
 * Effect group that reacts only to pointer clicks, playing forward when its trigger settings name
 * the click event.
 */
using System;
using UnityEngine.EventSystems;

namespace FENRIREX
{
	[Serializable]
	public class TSEffectsGroupClickable : TSEffectsGroup, IPointerClickHandler
	{
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			var playDirection = triggerSettings.GetPlayDirection(CustomEventTriggerType.OnClick);
			if (playDirection != null)
			{
				Play(playDirection.Value);
			}
		}
	}
}
