/*
 * Fills a gear reward screen. RewardData.extraData is cast to GearIdentifier, and the matching
 * GearRecord supplies the gear type, rarity, stats and rarity colour. Localization keys and the
 * icon asset name are built from the identifier's lowercased text. Continue pops this view only
 * when it is the top of its navigation stack.
 */
using UnityEngine;
using UnityEngine.UI;

public class GearRevealViewController : BaseRewardViewController
{
    [SerializeField]
    private Text gearSidearmOrItemText;

    [SerializeField]
    private Text gearNameText;

    [SerializeField]
    private Text gearRarityText;

    [SerializeField]
    private Text gearDescriptionText;

    [SerializeField]
    private GearActionContainer gearCooldownAction;

    [SerializeField]
    private GearActionContainer gearAmmoAction;

    [SerializeField]
    private GearActionContainer gearTargetAction;

    [SerializeField]
    private GearActionContainer gearRangeAction;

    [SerializeField]
    private GearActionContainer gearUseAction;

    [SerializeField]
    private GearActionContainer gearSizeAction;

    [SerializeField]
    private RawImage gearImage;

    protected override void UpdateVisuals()
    {
        GearIdentifier gearIdentifier = (GearIdentifier)RewardData.extraData;
        GearRecord gearData = DataManager.GearModel.GetGearRecord(gearIdentifier);

        GUIUtil.SetTextLocalization(gearSidearmOrItemText, gearData.gearType.ToString());
        GUIUtil.SetTextLocalization(gearRarityText, gearData.rarity.ToString());
        GUIUtil.SetTextColor(gearRarityText, DataManager.GearModel.GetGearRarityColor(gearIdentifier));

        // The key is built from the identifier's text: an identifier printing as "Abc" gives
        // "gear_abc_name". ToLower follows the current culture, unlike the invariant lowering used
        // for the icon name below.
        string gearNameKey = string.Format("gear_{0}_name", gearIdentifier.ToString().ToLower());
        GUIUtil.SetTextLocalization(gearNameText, gearNameKey);

        string gearDescriptionKey = string.Format("gear_{0}_description", gearIdentifier.ToString().ToLower());
        GUIUtil.SetTextLocalization(gearDescriptionText, gearDescriptionKey);

        // The first argument is a show flag. Cooldown, durability and slots always pass true,
        // while ammo, target and range follow the record's uiShow flags.
        gearCooldownAction.Set(true, gearData.cooldown);
        gearAmmoAction.Set(gearData.uiShowAmmo, gearData.uses);
        gearTargetAction.Set(gearData.uiShowTarget, gearData.target);
        gearRangeAction.Set(gearData.uiShowRange, gearData.range);
        gearUseAction.Set(true,gearData.durabilityValue);
        gearSizeAction.Set(true, gearData.slots);

        const string assemblyFolder = "gear";
        string rarityFolder = gearIdentifier.ToString().ToLowerInvariant();
        // rarityFolder holds the lowercased identifier, so "Abc" yields the asset "gear_abc",
        // loaded at 512 size from the gear icon folder.
        string assetName = string.Format("{0}_{1}", assemblyFolder, rarityFolder);
        IconBundle.LoadIconToImage(gearImage, IconFolderTypes.Gears, IconSizeTypes.X512, assetName);
    }

    public void OnPressContinue()
    {
        if (NavigationController != null && NavigationController.LocalTopViewController == this)
        {
            NavigationController.PopViewController();
        }
    }
}
