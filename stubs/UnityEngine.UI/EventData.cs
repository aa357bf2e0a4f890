// Stand-in for Unity's event system (UnityEngine.EventSystems): the data handed to event handlers
// (BaseEventData, PointerEventData) and a raycast hit (RaycastResult).
namespace UnityEngine.EventSystems
{
	/// <summary>Data of one event.</summary>
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }

		public EventSystem eventSystem { get; }
	}

	/// <summary>Data of one pointer (a finger or a mouse button): where it is, how far it moved and which button it is.</summary>
	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public InputButton button { get; set; }
	}

	/// <summary>One object hit by a raycaster.</summary>
	public struct RaycastResult
	{
		public GameObject gameObject;
		public BaseRaycaster module;
		public float distance;
		public float index;
		public int depth;
		public int sortingLayer;
		public int sortingOrder;
		public Vector2 screenPosition;
	}
}
