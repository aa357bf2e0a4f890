/*
 * Draws one gear entry in a selectable grid from a GearGridViewData pair of gear identifier and
 * view type. Refresh runs a fixed chain of Update steps and then hands over to the base cell.
 * Those steps read fixed gear facts from DataManager.GearModel and the player's own gear state
 * from MetaGame.Gears. The view type picks the background sprite, which overlays show and the
 * icon's transparency, while the purchase flag picks the icon tint. OnPressCell repeats the view
 * type and purchase checks before it fires buttonRelay and the base press.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GearGridViewCell : SelectableViewCell<GearGridViewData> {
    [Header("Background Images")]
    [SerializeField]
    private Image    backgroundImage;
    [SerializeField]
    private Sprite   backgroundNormalSprite;
    [SerializeField]
    private Sprite   backgroundDisabledSprite;
    [SerializeField]
    private Image    backgroundGradient;

    [Header("Gear Name")]
    [SerializeField]
    private Text     gearNameText;

    [Header("Gear Image")]
    [SerializeField]
    private RawImage image;

    [SerializeField]
    private GameObject lockedContainer;
    [SerializeField]
    private Text       lockedRankText;
    [SerializeField]
    private GameObject incompatibleContainer;


    [Header("Gear Cooldown")]
    [SerializeField]
    private GameObject cooldownContainer;
    [SerializeField]
    private Text       cooldownAmountText;
    [SerializeField]
    private Image      cooldownProgress;

    [Header("Gear Slot Sizes")]
    [SerializeField]
    private GameObject slotSize1;
    [SerializeField]
    private GameObject slotSize2;
    [SerializeField]
    private GameObject slotSize3;
    [SerializeField]
    private GameObject slotSize4;
    [SerializeField]
    private GameObject slotSize5;

    /// <summary>
    /// When true, OnPressCell returns at once, before any gear lookup, so neither buttonRelay nor
    /// the base press runs.
    /// </summary>
    [HideInInspector]
    public bool preventInteraction = false;
    /// <summary>
    /// Invoked by OnPressCell just before the base press, and only for a purchased gear whose view
    /// type is not Locked, Cooldown or IncompatibleWithClass.
    /// </summary>
    public Action buttonRelay;

    /// <summary>
    /// These colors are shared by every cell, filled from hex strings in Awake and read by
    /// UpdateGearNameText.
    /// </summary>
    private static Color LOCKED_COLOR;
    private static Color UNLOCKED_COLOR;

    public GearGridViewCell() {
    }

    /// <summary>
    /// Moving a newly selected cell to the last sibling makes Unity UI draw it after, and so above,
    /// its neighbours; deselection changes nothing.
    /// </summary>
    private void OnSelectedChanged(GearGridViewCell source, bool oldValue, bool newValue) {
        if (newValue) {
            transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Every step reads data, so data must be set before Refresh; the base Refresh runs only after
    /// all gear visuals are updated.
    /// </summary>
    public override void Refresh() {
        UpdateBackgroundImage();
        UpdateGearNameText();

        UpdateCompatibility();
        UpdateCooldown();
        UpdateGearIcon();

        UpdateLock();
        UpdateSlotSizes();

        base.Refresh();
    }

    /// <summary>
    /// Exactly one of the five indicators is active for sizes 1 to 5, e.g. size 3 shows only
    /// slotSize3; any other size hides all five.
    /// </summary>
    private void UpdateSlotSizes() {
        int gearSize = DataManager.GearModel.GetGearSize(data.gearIdentifier);
        GUIUtil.SetActive(slotSize1, gearSize == 1);
        GUIUtil.SetActive(slotSize2, gearSize == 2);
        GUIUtil.SetActive(slotSize3, gearSize == 3);
        GUIUtil.SetActive(slotSize4, gearSize == 4);
        GUIUtil.SetActive(slotSize5, gearSize == 5);
    }

    protected override void Awake() {
        base.Awake();
        ColorUtility.TryParseHtmlString("#655D56FF", out LOCKED_COLOR);
        ColorUtility.TryParseHtmlString("#F9C539FF", out UNLOCKED_COLOR);
    }

    private void UpdateGearNameText() {
        if (data.gearViewType == GearViewType.Locked) gearNameText.color = LOCKED_COLOR;
        else                                          gearNameText.color = UNLOCKED_COLOR;

        string gearName = DataManager.GearModel.GetGearName(data.gearIdentifier);
        GUIUtil.SetTextLocalization(gearNameText, gearName);
    }

    private void UpdateBackgroundImage() {
        Sprite backgroundSprite;
        // Locked, Cooldown and IncompatibleWithClass share the disabled sprite; every other view
        // type gets the normal one.
        if (data.gearViewType == GearViewType.Locked ||
            data.gearViewType == GearViewType.Cooldown ||
            data.gearViewType == GearViewType.IncompatibleWithClass) {
            backgroundSprite = backgroundDisabledSprite;
        } else {
            backgroundSprite = backgroundNormalSprite;
        }
        GUIUtil.SetImageSprite(backgroundImage, backgroundSprite);


        Color gradientColor = DataManager.GearModel.GetGearRarityColor(data.gearIdentifier);
        // Keeps the gradient's existing alpha so that only the hue follows rarity, e.g. a rarity
        // color with alpha 1 over a gradient at 0.4 stays at 0.4.
        gradientColor.a = backgroundGradient.color.a;
        GUIUtil.SetImageColor(backgroundGradient, gradientColor);
    }

    private void UpdateCooldown() {
        // The overlay shows only for the Cooldown view type; every other type hides it and
        // returns.
        if (data.gearViewType == GearViewType.IncompatibleWithClass) {
            GUIUtil.SetActive(cooldownContainer, false);
            return;
        }

        if (data.gearViewType != GearViewType.Cooldown) {
            // Inactive
            GUIUtil.SetActive(cooldownContainer, false);
            return;
        }

        PlayerGearData playerGearData;
        // Without player data for this gear the method returns here, and the overlay's text and
        // fill are not touched.
        if (!MetaGame.Gears.TryGetGearData(data.gearIdentifier, out playerGearData)) {
            return;
        }

        // Active cooldown
        int remainingCooldown = playerGearData.activeCooldown;
        GUIUtil.SetActive(cooldownContainer, true);
        GUIUtil.SetText(cooldownAmountText, remainingCooldown.ToString());

        int totalCooldownAmount = DataManager.GearModel.GetCooldownForId(data.gearIdentifier);
        // The fill is the remaining share of the full cooldown, e.g. 2 left of 5 gives 0.4; the
        // float casts avoid integer division, which would give 0.
        float remainingCooldownNormalized = (float)remainingCooldown/(float)totalCooldownAmount;
        GUIUtil.SetImageFillAmount(cooldownProgress, remainingCooldownNormalized);
    }

    private void UpdateGearIcon() {
        PlayerGearData playerGearData;
        // Returns before loading anything when the player has no data for this gear, so the icon
        // keeps its previous texture and tint.
        if (!MetaGame.Gears.TryGetGearData(data.gearIdentifier, out playerGearData)) {
            return;
        }

        Color tintColor;
        if (playerGearData.isPurchased) {
            tintColor = Color.white;
        } else {
            tintColor = Color.black;
        }

        // The icon name is gear_ followed by the lower-cased identifier name, loaded from the 512
        // gear icon set.
        string prefix     = "gear";
        string identifier = data.gearIdentifier.ToString().ToLowerInvariant();
        string resourceId = string.Format("{0}_{1}", prefix, identifier);

        IconBundle.LoadIconToImage(image, IconFolderTypes.Gears, IconSizeTypes.X512, resourceId);

        // Unpurchased gear is drawn black and purchased gear white; incompatible gear also drops
        // to half alpha.
        if (data.gearViewType == GearViewType.IncompatibleWithClass) {
            tintColor.a = 0.5f;
        } else {
            tintColor.a = 1;
        }

        GUIUtil.SetImageColor(image, tintColor);
    }

    private void UpdateLock() {
        if (data.gearViewType != GearViewType.Locked) {
            GUIUtil.SetActive(lockedContainer, false);
            return;
        }

        int unlockRank = DataManager.UserLevelModel.GetLevelToUnlockGear(data.gearIdentifier);
        // The localized format string takes the unlock rank as its one argument, e.g. rank 12
        // fills {0} with 12.
        string rank    = TSLocalization.GetTranslation("RANK {0}");
        string rankStr = string.Format(rank, unlockRank);
        GUIUtil.SetText(lockedRankText, rankStr);

        GUIUtil.SetActive(lockedContainer, true);
    }

    private void UpdateCompatibility() {
        GUIUtil.SetActive(incompatibleContainer, data.gearViewType == GearViewType.IncompatibleWithClass);
    }

    /// <summary>
    /// The guards run in order: interaction blocked, no player data, not purchased, then a disabled
    /// view type. Any one of them ends the press with no relay and no base call.
    /// </summary>
    public override void OnPressCell() {
        if (preventInteraction) return;

        PlayerGearData playerGearData;
        if (!MetaGame.Gears.TryGetGearData(data.gearIdentifier, out playerGearData)) {
            return;
        }

        if (!playerGearData.isPurchased) {
            return;
        }

        if (data.gearViewType == GearViewType.IncompatibleWithClass ||
            data.gearViewType == GearViewType.Locked ||
            data.gearViewType == GearViewType.Cooldown) {
            return;
        }

        if (buttonRelay != null) {
            buttonRelay();
        }

        base.OnPressCell();
    }
}

/// <summary>
/// A plain pair that GearGridViewCell reads on every Refresh and press.
/// </summary>
public class GearGridViewData {
    public GearIdentifier gearIdentifier;
    public GearViewType   gearViewType;

    public GearGridViewData(GearViewType gearViewType, GearIdentifier gearIdentifier) {
        this.gearViewType = gearViewType;
        this.gearIdentifier = gearIdentifier;
    }
}
