// Stand-in for Unity's event system (UnityEngine.EventSystems): ExecuteEvents, which hands an event to the
// handlers that a GameObject's active and enabled components implement.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static readonly EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, d) => h.OnPointerEnter((PointerEventData)d);
		public static readonly EventFunction<IPointerExitHandler> pointerExitHandler = (h, d) => h.OnPointerExit((PointerEventData)d);
		public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
		public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
		public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
		public static readonly EventFunction<ISelectHandler> selectHandler = (h, d) => h.OnSelect(d);
		public static readonly EventFunction<IDeselectHandler> deselectHandler = (h, d) => h.OnDeselect(d);

		/// <summary>Calls <paramref name="functor"/> on every active and enabled component of <paramref name="target"/>
		/// that implements T; true when there was at least one.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = GetHandlers<T>(target);
			foreach (T handler in handlers)
			{
				// A handler destroyed or disabled by an earlier one in the same event is skipped.
				if (!ShouldSendToComponent(handler as Component))
					continue;
				functor(handler, eventData);
			}
			return handlers.Count > 0;
		}

		/// <summary>Executes the event on the first object from <paramref name="root"/> up its parents that handles it;
		/// returns that object, or null.</summary>
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			GameObject handler = GetEventHandler<T>(root);
			if (handler != null)
				Execute(handler, eventData, callbackFunction);
			return handler;
		}

		/// <summary>The first object from <paramref name="root"/> up its parents with an active and enabled T handler, or null.</summary>
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			if (root == null)
				return null;
			for (Transform t = root.transform; t != null; t = t.parent)
			{
				if (CanHandleEvent<T>(t.gameObject))
					return t.gameObject;
			}
			return null;
		}

		private static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
		{
			return GetHandlers<T>(go).Count > 0;
		}

		private static List<T> GetHandlers<T>(GameObject go) where T : IEventSystemHandler
		{
			var result = new List<T>();
			if (go == null || !go.activeInHierarchy)
				return result;
			foreach (Component component in go.GetComponents<Component>())
			{
				if (component is T handler && ShouldSendToComponent(component))
					result.Add(handler);
			}
			return result;
		}

		private static bool ShouldSendToComponent(Component component)
		{
			if (component == null)
				return false;
			if (component is Behaviour behaviour)
				return behaviour.isActiveAndEnabled;
			return true;
		}
	}
}
