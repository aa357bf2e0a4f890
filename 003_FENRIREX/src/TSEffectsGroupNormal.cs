/*
 * Effect group that routes pointer, drag and selection events through its trigger settings. Each
 * event is passed with its opposite, so one configured trigger plays forward on its event and
 * backward on the paired one. The pairs are drag and drop, hover enter and exit, press and
 * release, and select and deselect; click has no pair. Play is called only when the settings
 * return a direction.
 */
using System;
using UnityEngine.EventSystems;

namespace FENRIREX
{
	[Serializable]
	public class TSEffectsGroupNormal : TSEffectsGroup, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDropHandler, ISelectHandler, IDeselectHandler
	{
		/// <summary>
		/// Example: with trigger OnDrop and alsoPlayReverse set, beginning a drag matches OnDrop as
		/// the reverse type and plays backward, while the drop itself plays forward.
		/// </summary>
		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			var playDirection = triggerSettings.GetPlayDirection(CustomEventTriggerType.OnDrag, CustomEventTriggerType.OnDrop);
			if (playDirection != null)
			{
				Play(playDirection.Value);
			}
		}

		public virtual void OnDrop(PointerEventData eventData)
		{
			var playDirection = triggerSettings.GetPlayDirection(CustomEventTriggerType.OnDrop, CustomEventTriggerType.OnDrag);
			if (playDirection != null)
			{
				Play(playDirection.Value);
			}
		}
		
		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			var playDirection = triggerSettings.GetPlayDirection(CustomEventTriggerType.OnHoverEnter, CustomEventTriggerType.OnHoverExit);
			if (playDirection != null)
			{
				Play(playDirection.Value);
			}
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
			var playDirection = triggerSettings.GetPlayDirection(CustomEventTriggerType.OnHoverExit, CustomEventTriggerType.OnHoverEnter);
			if (playDirection != null)
			{
				Play(playDirection.Value);
			}
		}
		
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			var playDirection = triggerSettings.GetPlayDirection(CustomEventTriggerType.OnPress, CustomEventTriggerType.OnRelease);
			if (playDirection != null)
			{
				Play(playDirection.Value);
			}
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			var playDirection = triggerSettings.GetPlayDirection(CustomEventTriggerType.OnRelease, CustomEventTriggerType.OnPress);
			if (playDirection != null)
			{
				Play(playDirection.Value);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			var playDirection = triggerSettings.GetPlayDirection(CustomEventTriggerType.OnClick);
			if (playDirection != null)
			{
				Play(playDirection.Value);
			}
		}

		public virtual void OnSelect(BaseEventData eventData)
		{
			var playDirection = triggerSettings.GetPlayDirection(CustomEventTriggerType.OnSelect, CustomEventTriggerType.OnDeselect);
			if (playDirection != null)
			{
				Play(playDirection.Value);
			}
			else if (SelectIsAlsoHover)
			{
				var playDirectionB = triggerSettings.GetPlayDirection(CustomEventTriggerType.OnHoverEnter, CustomEventTriggerType.OnHoverExit);
				if (playDirectionB != null)
				{
					Play(playDirectionB.Value);
				}
			}
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
			var playDirection = triggerSettings.GetPlayDirection(CustomEventTriggerType.OnDeselect, CustomEventTriggerType.OnSelect);
			if (playDirection != null)
			{
				Play(playDirection.Value);
			}
			else if (SelectIsAlsoHover)
			{
				var playDirectionB = triggerSettings.GetPlayDirection(CustomEventTriggerType.OnHoverExit, CustomEventTriggerType.OnHoverEnter);
				if (playDirectionB != null)
				{
					Play(playDirectionB.Value);
				}
			}
		}
	}
}
