/*
 * Shows a gear reward: its icon, its localized name and one row per attribute from the gear's
 * record. The identifier lives in an event variable. While this is enabled, a change loads
 * everything using the identifier's lower-cased name and the gear model. Pressing the container
 * opens a tooltip for the current gear.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using StringExt;

public class CasinoReward_Gear : MonoBehaviour {

	[SerializeField]
	private RawImage gearItemImage;
	[SerializeField]
	private Text gearItemName;

	[SerializeField]
	private GearDetails gearCooldownAction;
	[SerializeField]
	private GearDetails gearAmmoAction;
	[SerializeField]
	private GearDetails gearTargetAction;
	[SerializeField]
	private GearDetails gearRangeAction;
	[SerializeField]
	private GearDetails gearUseAction;
	[SerializeField]
	private GearDetails gearSizeAction;

	[SerializeField]
	private RectTransform gearTooltipLocation;

	// Data
	public readonly EventVariable<CasinoReward_Gear,GearIdentifier> data;

	// Constructors
	private CasinoReward_Gear() {
		// The start value is BowieKnife, an enum value rather than null.
		this.data = new EventVariable<CasinoReward_Gear, GearIdentifier>(this,GearIdentifier.BowieKnife);
	}

	// Unity Events
	private void OnEnable() {
		this.data.onValueChangeImmediate+=this.OnValueChanged_GearIdentifier;
	}

	private void OnDisable() {
		this.data.onValueChangeImmediate-=this.OnValueChanged_GearIdentifier;
	}

	// Events
	private void OnValueChanged_GearIdentifier(CasinoReward_Gear source, GearIdentifier oldValue, GearIdentifier newValue) {
		// Values outside the enum are ignored, so an unknown number cast to GearIdentifier leaves
		// the previous gear on screen.
		if( !Enum.IsDefined(typeof(GearIdentifier),newValue) ) {
			return;
		}

		// Set Item
		string identifierString = newValue.ToString().ToLowerInvariant();
		// The icon and name keys share the lower-cased name: "gear_<name>" and "gear_<name>_name".
		string iconKeyString = "gear_{0}".InvariantFormat(identifierString);
		IconBundle.LoadIconToImage(gearItemImage,IconFolderTypes.Gears,IconSizeTypes.X512,iconKeyString);

		string nameKeyString = "gear_{0}_name".InvariantFormat(identifierString);
		gearItemName.SetTextLocalization(nameKeyString);

		// Set Attributes
		GearRecord gearRecord = DataManager.GearModel.GetGearRecord(newValue);
		
		// Cooldown, durability and size rows are always shown; the ammo, target and range rows
		// follow the record's uiShow flags.
		gearCooldownAction.Set(true,gearRecord.cooldown);
		gearAmmoAction.Set(gearRecord.uiShowAmmo,gearRecord.uses);
		gearTargetAction.Set(gearRecord.uiShowTarget,gearRecord.target);
		gearRangeAction.Set(gearRecord.uiShowRange,gearRecord.range);
		gearUseAction.Set(true,gearRecord.durabilityValue);
		gearSizeAction.Set(true,gearRecord.slots);
	}
	
	// GUI
	public void OnPress_GearContainerShowTooltip() {
		// The tooltip is anchored at gearTooltipLocation and uses the identifier currently stored
		// in data.
		UITooltip.ShowGearTooltip(this.gearTooltipLocation,this.data.value);
	}
}
