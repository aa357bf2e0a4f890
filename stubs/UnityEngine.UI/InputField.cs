// Stand-in for Unity's UI (UnityEngine.UI): InputField, a text entry. Setting its text invokes onValueChanged;
// ending the edit (DeactivateInputField, as EventSystem.Type does for typed text) invokes onEndEdit.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] private string m_Text = string.Empty;
		[SerializeField] private int m_CharacterLimit;
		[SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

		private bool m_Focused;

		/// <summary>The text entered. Setting another value (cut to characterLimit) invokes onValueChanged.</summary>
		public string text
		{
			get { return m_Text; }
			set
			{
				string newText = value ?? string.Empty;
				if (m_CharacterLimit > 0 && newText.Length > m_CharacterLimit)
					newText = newText.Substring(0, m_CharacterLimit);
				if (newText == m_Text)
					return;
				m_Text = newText;
				m_OnValueChanged.Invoke(m_Text);
			}
		}

		/// <summary>The most characters the text may hold; 0 is no limit. Setting it cuts a longer text.</summary>
		public int characterLimit
		{
			get { return m_CharacterLimit; }
			set
			{
				m_CharacterLimit = Math.Max(0, value);
				text = m_Text;
			}
		}

		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

		/// <summary>Whether the field is being edited (between ActivateInputField and DeactivateInputField).</summary>
		public bool isFocused { get { return m_Focused; } }

		/// <summary>Starts editing, when the field is active and interactable.</summary>
		public void ActivateInputField()
		{
			if (IsActive() && IsInteractable())
				m_Focused = true;
		}

		/// <summary>Ends editing; when the field was being edited, invokes onEndEdit with the text.</summary>
		public void DeactivateInputField()
		{
			if (!m_Focused)
				return;
			m_Focused = false;
			m_OnEndEdit.Invoke(m_Text);
		}

		/// <summary>A press selects the field and starts editing.</summary>
		public override void OnPointerDown(PointerEventData eventData)
		{
			base.OnPointerDown(eventData);
			if (eventData.button == PointerEventData.InputButton.Left)
				ActivateInputField();
		}

		protected override void OnDisable()
		{
			DeactivateInputField();
			base.OnDisable();
		}
	}
}
