// Stand-in for Unity's UI (UnityEngine.UI): Toggle, an on/off control, and ToggleGroup, which keeps at most one of
// its toggles on. A click flips the toggle; a change invokes onValueChanged with the new value.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] private ToggleGroup m_Group;
		[SerializeField] private bool m_IsOn;

		public ToggleEvent onValueChanged = new ToggleEvent();

		/// <summary>Setting it to another value invokes onValueChanged; turning it on turns the group's other toggles off.</summary>
		public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

		/// <summary>The group this toggle belongs to; setting it moves the toggle to the new group.</summary>
		public ToggleGroup group { get { return m_Group; } set { SetToggleGroup(value, true); } }

		protected override void OnEnable()
		{
			base.OnEnable();
			SetToggleGroup(m_Group, false);
		}

		protected override void OnDisable()
		{
			SetToggleGroup(null, false);
			base.OnDisable();
		}

		private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
		{
			if (m_Group != null)
				m_Group.UnregisterToggle(this);
			if (setMemberValue)
				m_Group = newGroup;
			if (newGroup != null && IsActive())
			{
				newGroup.RegisterToggle(this);
				if (m_IsOn)
					newGroup.NotifyToggleOn(this);
			}
		}

		private void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value)
				return;
			m_IsOn = value;
			// In an active group, a toggle turned on turns the others off, and the last toggle on stays on
			// unless the group allows switching all off.
			if (m_Group != null && IsActive())
			{
				if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this, sendCallback);
				}
			}
			if (sendCallback)
				onValueChanged.Invoke(m_IsOn);
		}

		public void SetIsOnWithoutNotify(bool value)
		{
			Set(value, false);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			if (!IsActive() || !IsInteractable())
				return;
			isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] private bool m_AllowSwitchOff;

		private readonly List<Toggle> m_Toggles = new List<Toggle>();

		/// <summary>Whether all toggles of the group may be off at once.</summary>
		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

		internal void RegisterToggle(Toggle toggle)
		{
			if (!m_Toggles.Contains(toggle))
				m_Toggles.Add(toggle);
		}

		internal void UnregisterToggle(Toggle toggle)
		{
			m_Toggles.Remove(toggle);
		}

		/// <summary>Turns every other toggle of the group off (invoking their onValueChanged when sendCallback is set).</summary>
		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			foreach (Toggle other in m_Toggles.ToArray())
			{
				if (other == toggle)
					continue;
				if (sendCallback)
					other.isOn = false;
				else
					other.SetIsOnWithoutNotify(false);
			}
		}

		public bool AnyTogglesOn()
		{
			return m_Toggles.Exists(t => t.isOn);
		}
	}
}
