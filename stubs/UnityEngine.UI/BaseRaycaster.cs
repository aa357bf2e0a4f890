// Stand-in for Unity's event system (UnityEngine.EventSystems): BaseRaycaster, the base of the components that
// find the objects under a pointer. Nothing is drawn: EventSystem.Press only reads whether a raycaster is enabled.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class BaseRaycaster : UIBehaviour
	{
		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
		public abstract Camera eventCamera { get; }
		public virtual int sortOrderPriority { get { return int.MinValue; } }
		public virtual int renderOrderPriority { get { return int.MinValue; } }
	}
}
