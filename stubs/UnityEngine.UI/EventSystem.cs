// Stand-in for Unity's event system (UnityEngine.EventSystems.EventSystem): the current selection, and the touch
// screen's plain stand-in. No pointer input arrives by itself; the start hands typed commands to these static
// methods, which act as a finger would:
//   EventSystem.PressableObjects()         the GameObjects that can be pressed now
//   EventSystem.Press(string name)         presses the first of them named so (false when there is none)
//   EventSystem.Press(GameObject target)   pointer enter, down, up, click and exit on the target's handlers:
//                                          a Button invokes onClick, a Toggle flips, an InputField starts editing
//   EventSystem.Type(string name, string text)      presses the InputField named so, sets its text
//   EventSystem.Type(GameObject target, string text) (onValueChanged) and ends the edit (onEndEdit)
// An object can be pressed when it is active in the hierarchy; has an active, enabled and interactable Selectable,
// or (holding no Selectable) an active and enabled pointer handler (IPointerDown/Up/ClickHandler); no enabled
// CanvasGroup up its parents has blocksRaycasts (or, for a Selectable, interactable) off; and the nearest raycaster
// up its parents, if there is one, is enabled.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

		private GameObject m_CurrentSelected;
		private bool m_SelectionGuard;

		/// <summary>The first enabled event system, or null.</summary>
		public static EventSystem current { get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; } }

		public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

		protected override void OnEnable()
		{
			base.OnEnable();
			if (!s_EventSystems.Contains(this))
				s_EventSystems.Add(this);
		}

		protected override void OnDisable()
		{
			s_EventSystems.Remove(this);
			base.OnDisable();
		}

		/// <summary>Selects <paramref name="selected"/> (null selects nothing): the old selection gets OnDeselect, the
		/// new one OnSelect.</summary>
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_SelectionGuard)
			{
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}
			m_SelectionGuard = true;
			if (selected != m_CurrentSelected)
			{
				ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
				m_CurrentSelected = selected;
				ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
			}
			m_SelectionGuard = false;
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, new BaseEventData(this));
		}

		/// <summary>The GameObjects that can be pressed now (see the top of this file), each once.</summary>
		public static List<GameObject> PressableObjects()
		{
			var result = new List<GameObject>();
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
			{
				if (behaviour != null && !result.Contains(behaviour.gameObject) && IsPressable(behaviour.gameObject))
					result.Add(behaviour.gameObject);
			}
			return result;
		}

		/// <summary>Whether <paramref name="target"/> can be pressed now (see the top of this file).</summary>
		private static bool IsPressable(GameObject target)
		{
			if (target == null || !target.activeInHierarchy)
				return false;
			if (!CanvasGroup.AllowsRaycasts(target.transform) || !RaycasterEnabled(target.transform))
				return false;
			// A control (a Selectable) decides alone: a greyed-out button is not pressable, whatever else it holds.
			Selectable selectable = target.GetComponent<Selectable>();
			if (selectable != null)
				return selectable.IsActive() && selectable.IsInteractable();
			foreach (Component component in target.GetComponents<Component>())
			{
				if (component is Behaviour behaviour && behaviour.isActiveAndEnabled
					&& (component is IPointerClickHandler || component is IPointerDownHandler || component is IPointerUpHandler))
					return true;
			}
			return false;
		}

		/// <summary>Presses the first pressable GameObject named <paramref name="name"/>; false when there is none.</summary>
		public static bool Press(string name)
		{
			GameObject target = FindPressable(name);
			return target != null && Press(target);
		}

		/// <summary>Presses <paramref name="target"/> as a finger would: pointer enter (on it and its parents), down and
		/// up on the first handlers from it up its parents, click when the press and release hit the same click
		/// handler, and pointer exit. False, with nothing sent, when the target can't be pressed now.</summary>
		public static bool Press(GameObject target)
		{
			if (!IsPressable(target))
				return false;
			var data = new PointerEventData(current) { button = PointerEventData.InputButton.Left, position = target.transform.position };
			for (Transform t = target.transform; t != null; t = t.parent)
				ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);

			GameObject pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler)
				?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);

			ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
			// A handler of the down or up event may have hidden or disabled the pressed object, which then gets no click.
			GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			if (pressed != null && pressed == clickHandler)
				ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);

			for (Transform t = target.transform; t != null; t = t.parent)
				ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
			return true;
		}

		/// <summary>Types into the first pressable InputField named <paramref name="name"/>; false when there is none.</summary>
		public static bool Type(string name, string text)
		{
			foreach (GameObject target in PressableObjects())
			{
				if (target.name == name && target.GetComponent<InputField>() != null)
					return Type(target, text);
			}
			return false;
		}

		/// <summary>Presses the InputField on <paramref name="target"/> (which starts editing), sets its text (invoking
		/// onValueChanged) and ends the edit (invoking onEndEdit). False when there is no InputField that can be
		/// pressed now or it did not start editing.</summary>
		public static bool Type(GameObject target, string text)
		{
			InputField field = target != null ? target.GetComponent<InputField>() : null;
			if (field == null || !Press(target) || !field.isFocused)
				return false;
			field.text = text;
			field.DeactivateInputField();
			return true;
		}

		private static GameObject FindPressable(string name)
		{
			foreach (GameObject target in PressableObjects())
			{
				if (target.name == name)
					return target;
			}
			return null;
		}

		/// <summary>True when the nearest object from <paramref name="t"/> up its parents that holds a raycaster holds
		/// an enabled one, or when there is none.</summary>
		private static bool RaycasterEnabled(Transform t)
		{
			for (; t != null; t = t.parent)
			{
				BaseRaycaster[] raycasters = t.GetComponents<BaseRaycaster>();
				if (raycasters.Length == 0)
					continue;
				foreach (BaseRaycaster raycaster in raycasters)
				{
					if (raycaster.isActiveAndEnabled)
						return true;
				}
				return false;
			}
			return true;
		}
	}
}
