// Stand-in for Unity's UI (UnityEngine.UI): Selectable, the base of the controls a pointer can press (Button,
// Toggle, InputField). A pointer down on an interactable one selects it in the EventSystem.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler
	{
		[SerializeField] private bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		/// <summary>Interactable, and no enabled CanvasGroup up the hierarchy turns interaction off.</summary>
		public virtual bool IsInteractable()
		{
			return m_Interactable && CanvasGroup.AllowsInteraction(transform);
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			if (IsActive() && IsInteractable() && EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
		}
	}
}
