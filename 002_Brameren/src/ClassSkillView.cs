/*
 * Displays one class skill, passive or active, with its name, type label, icon, locked state and
 * tooltip text. CreateUI reads the class and rarity from the upgrade identifier, picks the passive
 * or active key templates, formats the class into them and lowercases the result, then loads the
 * icon and sets the texts. ClearUI restores the name text captured in InstantiateUI and empties
 * the tooltip. OnPressedIcon shows the tooltip only when one was built.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class ClassSkillView : EventDrivenUI<ClassSkillData>
{
	private const string ABILITY_ICON_FOLDER_PASSIVE = "skill_{0}_passive";
	private const string ABILITY_ICON_FOLDER_ACTIVE = "skill_{0}_active";
	private const string PASSIVE_LOCALIZATION_KEY = "common_passiveskill";
	private const string ACTIVE_LOCALIZATION_KEY = "common_activeskill";
	private const string ABILITY_PASSIVE_LOCALIZATION_KEY = "skill_{0}_passive_name";
	private const string ABILITY_ACTIVE_LOCALIZATION_KEY = "skill_{0}_active_name";
	private const string ABILITY_PASSIVE_LOCKED_LOCALIZATION_KEY_TOOLTIP = "skill_{0}_passive_locked_tooltip_message";
	private const string ABILITY_PASSIVE_LOCALIZATION_KEY_TOOLTIP = "skill_{0}_passive_tooltip_message";
	private const string ABILITY_ACTIVE_LOCALIZATION_KEY_TOOLTIP = "skill_{0}_active_tooltip_message";

	/// <summary>
	/// Text held by abilityNameText when InstantiateUI ran, restored by ClearUI.
	/// </summary>
	private string defaultAbilityTextKey;
	/// <summary>
	/// Built by CreateUI and emptied by ClearUI; null or empty means no tooltip is shown.
	/// </summary>
	private string tooltipString;

	[SerializeField] private Text abilityNameText;
	[SerializeField] private Text abilityTypeText;
	[SerializeField] private RawImage abilityImage;
	[SerializeField] private GameObject lockedObject;
	[SerializeField] private RectTransform tooltipTarget;

	/// <summary>
	/// True when the class at this rarity has not unlocked the skill; decides whether the lock
	/// marker or the icon is shown.
	/// </summary>
	private bool locked;

	protected override void InstantiateUI(ClassSkillData value)
	{
		defaultAbilityTextKey = abilityNameText.text;
	}

	protected override void ClearUI(ClassSkillData oldValue)
	{
		abilityNameText.SetTextLocalization(defaultAbilityTextKey);
		abilityImage.SetActive(false);

		tooltipString = string.Empty;
	}

	protected override void CreateUI(ClassSkillData newValue)
	{
		abilityImage.SetActive(true);

		PlayerClassIdentifier pci = DataManager.ClassUpgradeModel.GetClassIdentifier(newValue.upgradeIdentifier);
		CardRarityIdentifier cri = DataManager.ClassUpgradeModel.GetRarityIdentifier(newValue.upgradeIdentifier);

		string skillTypeLocalizationKey;
		string abilityLocalizationKey;
		string tooltipLocalizationKey;
		string abilityIconFolder;

		// Any skillType other than Passive takes the active branch.
		if (newValue.skillType == SkillType.Passive)
		{
			locked = !DataManager.ClassUpgradeModel.GetPassiveSkillUnlocked(pci, cri);
			skillTypeLocalizationKey = PASSIVE_LOCALIZATION_KEY;
			abilityLocalizationKey = ABILITY_PASSIVE_LOCALIZATION_KEY;
			// For class text X this gives "skill_x_passive".
			abilityIconFolder = string.Format(ABILITY_ICON_FOLDER_PASSIVE, pci).ToLowerInvariant();
			string[] passiveSkillEffectivenessDescription
				= DataManager.ClassUpgradeModel.GetPassiveEffectivenessDescription(data.value.upgradeIdentifier);
			if (locked)
			{
				tooltipLocalizationKey = ABILITY_PASSIVE_LOCKED_LOCALIZATION_KEY_TOOLTIP;
				// The translated text is itself a format string, and the description array
				// supplies its {0}, {1}, ... arguments, so a translation may use no more
				// placeholders than the array has entries.
				tooltipString = string.Format((TSLocalization.GetTranslation(
										string.Format(tooltipLocalizationKey, pci).ToLower())), passiveSkillEffectivenessDescription);
			}
			else
			{
				tooltipLocalizationKey = ABILITY_PASSIVE_LOCALIZATION_KEY_TOOLTIP;
				tooltipString = string.Format((TSLocalization.GetTranslation(
										string.Format(tooltipLocalizationKey, pci).ToLower())), passiveSkillEffectivenessDescription);
			}

		}
		else
		{
			locked = !DataManager.ClassUpgradeModel.GetActiveSkillUnlocked(pci, cri);
			skillTypeLocalizationKey = ACTIVE_LOCALIZATION_KEY;
			abilityLocalizationKey = ABILITY_ACTIVE_LOCALIZATION_KEY;
			tooltipLocalizationKey = ABILITY_ACTIVE_LOCALIZATION_KEY_TOOLTIP;
			abilityIconFolder = string.Format(ABILITY_ICON_FOLDER_ACTIVE, pci).ToLowerInvariant();
			// Active tooltips use the translation as it is, with no format arguments.
			tooltipString = TSLocalization.GetTranslation(
								string.Format(tooltipLocalizationKey, pci).ToLower());
		}

		IconSizeTypes iconSize = IconSizeTypes.X128;
		var image = IconBundle.LoadIconTexture(IconFolderTypes.Skills, iconSize, abilityIconFolder);
		abilityImage.texture = image;

		// A locked skill shows the lock marker instead of the icon, though the texture is still
		// loaded.
		lockedObject.gameObject.SetActive(locked);
		abilityImage.gameObject.SetActive(!locked);

		// Names follow the same key pattern, e.g. "skill_x_active_name" for an active skill.
		string ability = string.Format(abilityLocalizationKey, pci).ToLowerInvariant();
		abilityNameText.SetTextLocalization(ability);
		abilityTypeText.SetTextLocalization(skillTypeLocalizationKey);
	}

	public void OnPressedIcon()
	{
		// Covers both the empty string set by ClearUI and the null left before CreateUI first
		// runs.
		if (string.IsNullOrEmpty(tooltipString))
		{
			return;
		}

		UITooltip.Show(tooltipTarget, string.Empty, tooltipString);
	}
}

/// <summary>
/// Input for ClassSkillView: the class upgrade the skill belongs to and whether the skill is
/// passive or active.
/// </summary>
public class ClassSkillData
{
	public ClassUpgradeIdentifier upgradeIdentifier;
	public SkillType skillType;
}
