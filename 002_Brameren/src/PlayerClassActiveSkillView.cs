/*
 * Shows an active-skill button bound to an ActiveSkill through EventDrivenUI. Its state lives in
 * buttonState, whose check callback CheckButtonState can replace a requested state with Disabled.
 * Every state change drives OnButtonStateChanged, which shows exactly one of three backgrounds.
 * CreateUI subscribes to the skill's selected flag and ClearUI unsubscribes, so pressing the icon
 * toggles selected, and that change feeds back into buttonState.
 */
using FENRIREX;

using UnityEngine;
using UnityEngine.UI;

public class PlayerClassActiveSkillView : EventDrivenUI<ActiveSkill>
{
	public enum ButtonState
	{
		Normal,
		Selected,
		Disabled
	}

	[SerializeField] private TSEffectsGroup abilityUsedEffect;
	
	[SerializeField] private RawImage abilityImage;
	[SerializeField] private GameObject lockedObject;

	[SerializeField] private Image backgroundNormal;
	[SerializeField] private Image backgroundPressed;
	[SerializeField] private Image backgroundDisabled;

	private bool locked;

	private ControlledEventVariable<PlayerClassActiveSkillView, ButtonState> buttonState;
	private bool disableOverride;

	/// <summary>
	/// Starts in Disabled, with CheckButtonState as the check applied to new values.
	/// </summary>
	protected PlayerClassActiveSkillView()
	{
		this.buttonState = new ControlledEventVariable<PlayerClassActiveSkillView, ButtonState>(this, ButtonState.Disabled, CheckButtonState);
	}

	/// <summary>
	/// Returns Disabled while the override is on or the bound skill's ability has been used;
	/// otherwise it keeps the requested value. Normal and Selected therefore cannot be set in those
	/// cases.
	/// </summary>
	private ButtonState CheckButtonState(PlayerClassActiveSkillView source, ButtonState value)
	{
		if(this.disableOverride)
		{
			return ButtonState.Disabled;
		}
		if(this.data.value != null && this.data.value.playerObject.activeAbilityUsed)
		{
			return ButtonState.Disabled;
		}
		return value;
	}

	/// <summary>
	/// Turning the override on forces Disabled. Turning it off restores nothing; the next state
	/// assignment decides the state.
	/// </summary>
	public bool DisableOverride
	{
		get { return this.disableOverride;}
		set
		{
			if(value)
			{
				this.buttonState.value = ButtonState.Disabled;
			}
			this.disableOverride = value;
		}
	} 
	
	protected override void InstantiateUI(ActiveSkill value)
	{
		// From here on, every change to buttonState updates the backgrounds.
		this.buttonState.onValueChange += this.OnButtonStateChanged;

		this.abilityImage.gameObject.SetActive(false);
		this.lockedObject.gameObject.SetActive(true);

		this.buttonState.value = ButtonState.Disabled;

		// The backgrounds are set directly to match the Disabled start.
		this.backgroundDisabled.gameObject.SetActive(true);
		this.backgroundNormal.gameObject.SetActive(false);
		this.backgroundPressed.gameObject.SetActive(false);
	}

	protected override void CreateUI(ActiveSkill newValue)
	{
		newValue.selected.onValueChange += this.OnValueChanged_ActiveSkill_Selected;

		this.locked = !newValue.playerObject.activeSkill.unlocked;

		string iconImageName = newValue.playerObject.activeSkill.GetIconImageLocation();
		Texture texture = IconBundle.LoadIconTexture(IconFolderTypes.Skills, IconSizeTypes.X128, iconImageName);
		
		this.abilityImage.texture = texture;
		this.abilityImage.gameObject.SetActive(!this.locked);
		this.lockedObject.gameObject.SetActive(this.locked);

		// A locked skill or one whose ability was used gets Disabled; otherwise the state follows
		// the current selection.
		if(!this.locked && !newValue.playerObject.activeAbilityUsed)
		{
			this.buttonState.value = newValue.selected.value ? ButtonState.Selected : ButtonState.Normal;
		}
		else
		{
			this.buttonState.value = ButtonState.Disabled;
		}
	}
	
	protected override void ClearUI(ActiveSkill oldValue)
	{
		oldValue.selected.onValueChange -= this.OnValueChanged_ActiveSkill_Selected;

		this.abilityImage.gameObject.SetActive(false);
		this.lockedObject.gameObject.SetActive(true);

		this.buttonState.value = ButtonState.Disabled;
	}

	/// <summary>
	/// Maps the skill's selected flag to Selected or Normal; the check callback can still turn
	/// either into Disabled.
	/// </summary>
	private void OnValueChanged_ActiveSkill_Selected(ActiveSkill source, bool oldValue, bool newValue)
	{
		if(newValue)
		{
			this.buttonState.value = ButtonState.Selected;
		}
		else
		{
			this.buttonState.value = ButtonState.Normal;
		}
	}

	public void ActionUsed()
	{
		this.buttonState.value = ButtonState.Disabled;
	}

	private void OnButtonStateChanged(PlayerClassActiveSkillView source, ButtonState oldValue, ButtonState newValue)
	{
		switch(newValue)
		{
			case ButtonState.Normal:
			{
				this.backgroundNormal.gameObject.SetActive(true);
				this.backgroundDisabled.gameObject.SetActive(false);
				this.backgroundPressed.gameObject.SetActive(false);
				break;
			}
			case ButtonState.Selected:
			{
				this.backgroundPressed.gameObject.SetActive(true);
				this.backgroundNormal.gameObject.SetActive(false);
				this.backgroundDisabled.gameObject.SetActive(false);
				break;
			}
			case ButtonState.Disabled:
			{
				this.backgroundDisabled.gameObject.SetActive(true);
				this.backgroundNormal.gameObject.SetActive(false);
				this.backgroundPressed.gameObject.SetActive(false);
				break;
			}
		}
	}

	public void TriggerAbilityUsed()
	{
		this.buttonState.value = ButtonState.Disabled;

		if(this.abilityUsedEffect != null)
		{
			this.abilityUsedEffect.Play();
		}
	}

	/// <summary>
	/// Does nothing while disabled, unbound or not unlocked. Otherwise it flips selected, which
	/// reaches OnValueChanged_ActiveSkill_Selected through the subscription made in CreateUI.
	/// </summary>
	public void OnPressedIcon()
	{
		if(this.buttonState.value == ButtonState.Disabled)
		{
			return;
		}

		if(this.data.value == null)
		{
			return;
		}

		if(!this.data.value.unlocked)
		{
			return;
		}

		this.data.value.selected.value = !this.data.value.selected.value;
	}
}
