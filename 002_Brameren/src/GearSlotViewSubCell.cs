using System;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

/*
 * Display Gear slots for the class.
 * 
 * This object is instantiated many times and organized into GearSlotsView
 */
public class GearSlotViewSubCell : MonoBehaviour
{
	[Header("Project")]

	[SerializeField] private GearSelectViewSettings gearSelectViewSettingsSO;

	[Header("Internal")]

	[SerializeField] private TSEffectsGroup gearUsedEffect;
	[SerializeField] private GameObject overlayObject;
	[SerializeField] private RectTransform tooltipPointTransform;
	[SerializeField] private GameObject removeButton;
	[SerializeField] private LayoutElement layoutElement;
	[SerializeField] private Image backgroundImage;
	[SerializeField] private Image outlineImage;
	[SerializeField] private RawImage gearImage;
	[SerializeField] private Image extraIcon;
	[SerializeField] private GameObject normalContainer;
	[SerializeField] private GameObject lockedContainer;
	[SerializeField] private Text lockedAvailableAtRarityText;
	[SerializeField] private GameObject unavailableContainer;

	[Header("Cooldown")]

	[SerializeField] private GameObject cooldownContainer;
	[SerializeField] private Text cooldownAmountText;
	[SerializeField] private Image cooldownProgress;

	[Header("Passive Pulsing")]
	[SerializeField] private Image passiveGradientImage; // The gradient image container
	[SerializeField] private AnimationCurve passivePulseAlphaEffect; // The size of the alpha flash gradient pulse
	[SerializeField] private float passivePulseDuration = 4.0f; // How long each pulse lasts

	private GearSlotViewMode viewMode;
	private GearSelectViewSetting viewSetting;
	private GearSelectEquipmentData equipmentData;

	private int allSlotsCount; // total number of slots shown (all available + all unavailable)
	private int indexOfAllSlots; // index of all slots (including available and unavailable)
	private int totalGearAvailableCount;
	private bool isPassiveGear;

	private bool isRightEdgeActive;


	public event Action<int> OnSelectPressed;
	public event Action<int> OnRemovePressed;


	/// <summary>
	/// Call once per cell with the strip's totals; the view setting is worked out here and not
	/// again, so a later change of slot count or position needs a new Init.
	/// </summary>
	public void Init(
		GearSlotViewMode mode,
		GearSelectEquipmentData equipmentData,
		int totalGearAvailableCount,
		int allSlotsCount,
		int indexOfAllSlots,
		bool isRightEdge)
	{
		this.viewMode = mode;
		this.equipmentData = equipmentData;
		this.allSlotsCount = allSlotsCount;
		this.indexOfAllSlots = indexOfAllSlots;
		this.totalGearAvailableCount = totalGearAvailableCount;

		viewSetting = CalculateViewSetting();

		// Runs before UpdateView so the background and outline sizes are settled before sprites
		// are set.
		ApplyRightEdgeStretch(isRightEdge);

		UpdateView();


	}

	private bool IsAvailable()
	{
		// In Minimal mode, we only show filled gear slots, so we don't want to change the design of the slot when it's filled
		// Otherwise we'd see slots that look available, and then if we get that gear, it will look unavailable because it
		// goes to the left edge, then when we lose the gear it goes from "unavailable" to "available" style
		return (!GetIsLocked() && !GetIsNeverAvailable()) || viewMode == GearSlotViewMode.Minimal;
	}


	/// <summary>
	/// Picks the cell shape from its position: index 0 is Single when the only available slot holds
	/// one-slot or no gear, otherwise Left; the last cell is Right; a middle cell that is the last
	/// available one is also Right.
	/// </summary>
	private GearSelectViewSetting CalculateViewSetting()
	{
		GearSelectViewType viewType = GearSelectViewType.Single;
		int gearArraySize = 1;
		if (equipmentData.dynamicGearData.gearIdentifier != GearIdentifier.None)
		{
			gearArraySize = DataManager.GearModel.GetGearSize(equipmentData.dynamicGearData.gearIdentifier);
		}

		// If the overall View Setting is a Left View Type, then if it's a non-array Gear being placed first, it should respect the Single Type images, 
		// unless it's the third or higher in the sequence (in that case, it should respect the Middle Style)
		if (indexOfAllSlots == 0 && (gearArraySize == 1 || gearArraySize == 0) && totalGearAvailableCount == 1)
		{
			viewType = GearSelectViewType.Single;
		}
		else if (indexOfAllSlots == 0)
		{
			viewType = GearSelectViewType.Left;
		}
		else if (indexOfAllSlots == allSlotsCount - 1)
		{
			viewType = GearSelectViewType.Right;
		}
		else
		{
			// If this is the last available slot, then it should use the "Right" View Setting
			if (totalGearAvailableCount != 1 && indexOfAllSlots == totalGearAvailableCount - 1)
			{
				viewType = GearSelectViewType.Right;
			}
			else
			{
				viewType = GearSelectViewType.Middle;
			}
		}

		return gearSelectViewSettingsSO.GetViewSetting(viewType);
	}

	/// <summary>
	/// Refreshes the whole cell from equipmentData; HandleGearUsed calls it again after the gear
	/// changes state.
	/// </summary>
	public void UpdateView()
	{
		GearIdentifier gearIdentifier = equipmentData.dynamicGearData.gearIdentifier;
		if (equipmentData.dynamicGearData.baseGear != null)
		{
			isPassiveGear = equipmentData.dynamicGearData.baseGear.IsPassive();
		}
		else
		{
			isPassiveGear = false;
		}

		UpdateSlotBackground();

		bool availableToUse = UpdateAvailableView();
		// Locked or unavailable cells stop here, so they never show the extra icon, remove button,
		// gear image or cooldown.
		if (!availableToUse)
		{
			UpdateCooldown(false);
			return;
		}

		UpdateExtraIcon(viewMode == GearSlotViewMode.MenuSelection);

		// The the visual size of the gear, at the current rarity
		// If this is an array (e.g. large gear will take up more than one slot),
		// we will only draw the gear once at the middle (so it's not repeated in each slot)
		int gearVisualSize = 1;
		if (gearIdentifier != GearIdentifier.None)
		{
			gearVisualSize = DataManager.GearModel.GetGearSize(gearIdentifier);
		}
		// Can the user remove gear from this slot? only the slot at the far right can be removed
		bool allowRemove = equipmentData.equipSlotIndex == gearVisualSize - 1;

		// The gear will be shown in the middle.
		// The slot where it will be displayed depends on how many slots it takes up (e.g. large gear takes up 2 slots, extra large gear takes up 3 slots)
		bool showGearImage = false;

		if (gearVisualSize == 1)
		{
			showGearImage = true;
		}
		else if (gearVisualSize % 2 == 0)
		{
			// For even sized gear, displays on left half of the gear
			// e.g. Large Gear draws left cell
			// e.g. super extra large gear draws in second cell
			int middleIndex = gearVisualSize / 2;
			int leftHalfIndex = middleIndex - 1;
			showGearImage = (equipmentData.equipSlotIndex == leftHalfIndex);
		}
		else if (gearVisualSize % 2 == 1)
		{
			// For odd sized gear (medium, extra large, super extra large), displays in the middle cell

			// Gears with odd sizes (e.g. medium, extra large, super extra large) only show image from the middle, since that's exactly where it will be
			if (equipmentData.equipSlotIndex == gearVisualSize / 2)
			{
				showGearImage = true;
			}
		}

		GUIUtil.SetActive(removeButton, allowRemove && viewMode == GearSlotViewMode.MenuNormal);

		// Show the gear image only on the middle cell.
		UpdateGearImage(showGearImage);

		// Only show the cooldown over the gear itself - e.g. don't show a separate copy of the cooldown for each overlaps slot
		bool isSameSlotAsGearImage = !showGearImage || viewMode != GearSlotViewMode.MenuNormal || gearIdentifier == GearIdentifier.None || !IsAvailable();
		UpdateCooldown(!isSameSlotAsGearImage);

		if (viewMode == GearSlotViewMode.GameplayState)
		{
			// With passive gear, it's not actually broken, it's just temporarily disabled/not usable
			bool hasUsesRemaining = HasUsesRemaining();
			if (hasUsesRemaining)
			{
				gearImage.color = Color.white;
			}
			else
			{
				// Make really obvious (make white translucent)
				gearImage.color = new Color(1, 1, 1, 0.5f);
			}
			passiveGradientImage.gameObject.SetActive(isPassiveGear && hasUsesRemaining);
		}
		else
		{
			gearImage.color = Color.white;
			passiveGradientImage.gameObject.SetActive(false);
		}
	}

	public void SetOverlay(bool state)
	{
		GUIUtil.SetActive(overlayObject, state);
	}

	/// <summary>
	/// No base gear or disabled gear counts as having no uses; a usesRemaining of anything but zero
	/// counts as having uses.
	/// </summary>
	private bool HasUsesRemaining()
	{
		if (equipmentData.dynamicGearData.baseGear == null)
		{
			return false;
		}
		if (equipmentData.dynamicGearData.baseGear.disabled)
		{
			return false;
		}
		return (equipmentData.dynamicGearData.usesRemaining != 0);
	}

	/// <summary>
	/// Uses unscaled time so the pulse keeps going while the game's time scale is zero or slowed.
	/// </summary>
	void Update()
	{
		bool hasUsesRemaining = HasUsesRemaining();
		if (hasUsesRemaining && isPassiveGear && viewMode == GearSlotViewMode.GameplayState)
		{
			// Pulse the color (flash then fade), once per pulse duration
			float unscaledTime = Time.unscaledTime;
			// Example: with a 4 second duration at 9 seconds, progress is 1 and the curve is read
			// at 0.25; a duration of zero gives NaN here.
			float currentPulseProgress = unscaledTime % passivePulseDuration;
			float currentPulseNormalizedProgress = currentPulseProgress / passivePulseDuration;

			Color newColor = passiveGradientImage.color;
			newColor.a = passivePulseAlphaEffect.Evaluate(currentPulseNormalizedProgress);
			passiveGradientImage.color = newColor;
		}
	}

	public void HandleGearUsed()
	{
		UpdateView();

		if (gearUsedEffect == null)
		{
			return;
		}
		gearUsedEffect.Play(true);
	}

	void UpdateSlotBackground()
	{
		layoutElement.minWidth = viewSetting.size;
		layoutElement.preferredWidth = viewSetting.size;

		if (IsAvailable())
		{
			GUIUtil.SetImageSprite(backgroundImage, viewSetting.backgroundIcon);

			outlineImage.SetActive(true);
			GUIUtil.SetImageSprite(outlineImage, viewSetting.outlineIcon);
		}
		else
		{
			GUIUtil.SetImageSprite(backgroundImage, viewSetting.backgroundIconEmpty);
			outlineImage.SetActive(false);
		}
	}

	/// <summary>
	/// A slot is locked when the class at its current rarity has fewer slots than this index plus
	/// one; e.g. 2 slots locks index 2 and up.
	/// </summary>
	private bool GetIsLocked()
	{
		int slotsCount = DataManager.ClassUpgradeModel.GetGearSlots(equipmentData.classIdentifier, equipmentData.rarityIdentifier);
		return (slotsCount < indexOfAllSlots + 1);
	}

	/// <summary>
	/// Menu modes compare against the most slots the class can ever reach, so slots gained at
	/// higher rarities still show as locked; other modes only show slots that are usable now.
	/// </summary>
	private bool GetIsNeverAvailable()
	{
		int maxUpgradableSlots;
		if (viewMode == GearSlotViewMode.MenuNormal || viewMode == GearSlotViewMode.MenuSelection)
		{
			// Max upgradable at all rarities (this is used to show slots that can become available e.g. display the 3rd slot even if at a lower rarity, it's locked)
			maxUpgradableSlots = DataManager.ClassUpgradeModel.GetMaxGearSlots(equipmentData.classIdentifier);
		}
		else
		{
			// in these cases, only fill all gear slots, and only display the gear slots that could be used in the map
			maxUpgradableSlots = totalGearAvailableCount;
		}
		return (maxUpgradableSlots < indexOfAllSlots + 1);
	}


	/// <summary>
	/// Returns false when the cell is locked or unavailable, and then hides the gear image and
	/// remove button itself.
	/// </summary>
	private bool UpdateAvailableView()
	{
		PlayerClassIdentifier classIdentifier = equipmentData.classIdentifier;
		// If the player doesn't have a class (class none) then only show available slots (outlines only, no locked / unavailable)
		// Gear and class need to match, so either is class none, we ignore gear
		if (classIdentifier == PlayerClassIdentifier.None)
		{
			outlineImage.color = gearSelectViewSettingsSO.OutlineColorSelecting;

			normalContainer.SetActive(true);
			lockedContainer.SetActive(false);
			unavailableContainer.SetActive(false);
			return true;
		}

		bool isUnavailable = GetIsNeverAvailable();
		bool isLocked = GetIsLocked();
		bool isAvailable = (!isLocked && !isUnavailable);
		// if viewing Gallery, then it should not show "locked" information, since the gallery is to see all
		// gear info, rather than what classes that the player has unlocked
		// As such, display as "unavailable"
		if (viewMode == GearSlotViewMode.Gallery && isLocked)
		{
			isUnavailable = true;
			isLocked = false;
		}

		// Available, Locked, Unavailable
		outlineImage.color = (isAvailable ? gearSelectViewSettingsSO.OutlineColorAvailable : gearSelectViewSettingsSO.OutlineColorNotAvailable);
		normalContainer.SetActive(!isUnavailable && isAvailable);
		lockedContainer.SetActive(!isUnavailable && isLocked);
		unavailableContainer.SetActive(isUnavailable);
		if (isLocked || isUnavailable)
		{
			SetUnlockRarityText();
			removeButton.gameObject.SetActive(false);
			gearImage.gameObject.SetActive(false);

			return false;
		}
		return true;
	}

	/// <summary>
	/// Looks up the lowest rarity that gives this slot count; the rarity name is used as a
	/// localization key.
	/// </summary>
	void SetUnlockRarityText()
	{
		CardRarityIdentifier rarityAvailable = DataManager.ClassUpgradeModel.GetLowestRarityForGearSlot(equipmentData.classIdentifier, indexOfAllSlots + 1);
		if (rarityAvailable == CardRarityIdentifier.None)
		{
			return;
		}
		string rarityName = rarityAvailable.ToString();
		GUIUtil.SetTextLocalization(lockedAvailableAtRarityText, rarityName);
	}

	void UpdateExtraIcon(bool show)
	{
		bool available = IsAvailable();

		if (!show || !available)
		{
			extraIcon.gameObject.SetActive(false);
			return;
		}

		if (available)
		{
			if (equipmentData.dynamicGearData.gearIdentifier == GearIdentifier.None)
			{
				GUIUtil.SetImageSprite(extraIcon, gearSelectViewSettingsSO.AddIcon);
			}
			else
			{
				GUIUtil.SetImageSprite(extraIcon, gearSelectViewSettingsSO.ReplaceIcon);
			}
			extraIcon.gameObject.SetActive(true);
		}
	}

	void UpdateGearImage(bool enableImage)
	{
		if (equipmentData.dynamicGearData.gearIdentifier == GearIdentifier.None)
		{
			gearImage.gameObject.SetActive(false);
			return;
		}

		if (enableImage)
		{
			string gearPrefix = "gear";
			string gearFile = equipmentData.dynamicGearData.gearIdentifier.ToString().ToLowerInvariant();
			string iconFile = string.Format("{0}_{1}", gearPrefix, gearFile);
			IconBundle.LoadIconToImage(gearImage, IconFolderTypes.Gears, IconSizeTypes.X512, iconFile);
			gearImage.transform.localPosition = GetGearImageLocalPosition();
		}
		else
		{
			gearImage.transform.localPosition = Vector3.zero; // ensure at origin with 0 for alpha so image can cross over slots
		}
		gearImage.gameObject.SetActive(enableImage);
	}

	/// <summary>
	/// Even-sized gear sits in one cell but is moved right so it centres over its whole span; odd
	/// sizes sit in their middle cell and need no offset.
	/// </summary>
	Vector3 GetGearImageLocalPosition()
	{
		Vector3 localPosition = Vector3.zero;

		int gearVisualSize = equipmentData.gearSlotSize;
		if (gearVisualSize == 1 || gearVisualSize % 2 == 1)
		{
			// Only single slot gear and odd sized gear (e.g. medium, extra large, super extra large)
			// only show the gear image from the middle, since that's exactly where it will be placed
			return localPosition;
		}
		// Each step right is one cell width, so this assumes every cell of the span has the same
		// width.
		var rect = transform as RectTransform;
		var width = rect.rect.width;

		var oneRightSlotOffset = new Vector3(width, 0, 0);

		// even sized gear - e.g. large - are displayed on the left side...

		// The image is already drawn in the left-of-centre cell, so no whole-cell move is
		// needed; every even size only gets the half-cell move below.

		// For even sized gear e.g. Large: move it right by half a slot so it is centered across the cells
		if (gearVisualSize % 2 == 0)
		{
			localPosition += oneRightSlotOffset * 0.5f;
		}

		return localPosition;
	}


	/// <summary>
	/// Gear data missing from MetaGame.Gears leaves the cooldown container as it was.
	/// </summary>
	void UpdateCooldown(bool show)
	{
		if (!show)
		{
			cooldownContainer.SetActive(false);
			return;
		}

		// Every slot shares the same gear - so find the gear data that matches this type, and use that information
		GearIdentifier gearIdentifier = equipmentData.dynamicGearData.gearIdentifier;
		PlayerGearData gearData;
		if (!MetaGame.Gears.TryGetGearData(gearIdentifier, out gearData))
		{
			return;
		}

		cooldownContainer.gameObject.SetActive(gearData.activeCooldown != 0);

		cooldownAmountText.SetText(gearData.activeCooldown.ToString());

		int gearFullCooldown = DataManager.GearModel.GetCooldownForId(gearData.identifier);
		// A full cooldown of zero from the model would divide by zero here.
		float fillAmount = (float)gearData.activeCooldown / gearFullCooldown;
		GUIUtil.SetImageFillAmount(cooldownProgress, fillAmount);
	}

	/// <summary>
	/// Widens the background and outline of the last cell by 4 and moves them left by 2; the flag
	/// keeps a repeat call from adding the change twice.
	/// </summary>
	private void ApplyRightEdgeStretch(bool isRightEdge)
	{
		if (isRightEdgeActive == isRightEdge)
		{
			return;
		}

		var size = backgroundImage.rectTransform.sizeDelta;
		var oneCellOutlineSizeIncrease = new Vector2(4, 0);
		var shiftLeftHalf = new Vector3(2, 0, 0);
		if (isRightEdge)
		{
			// right side should look full sized
			backgroundImage.rectTransform.sizeDelta += oneCellOutlineSizeIncrease;
			var background = backgroundImage.rectTransform;
			background.localPosition -= shiftLeftHalf;// start on-screen, extend off-screen

			outlineImage.rectTransform.sizeDelta += oneCellOutlineSizeIncrease;
			var outline = outlineImage.rectTransform;
			outline.localPosition -= shiftLeftHalf;// start on-screen, extend off-screen
		}
		else
		{
			// is right edge is false, we need to remove the pixels so it lines up agian
			backgroundImage.rectTransform.sizeDelta -= oneCellOutlineSizeIncrease;
			var background = backgroundImage.rectTransform;
			background.localPosition += shiftLeftHalf;// start off-screen extend on-screen

			outlineImage.rectTransform.sizeDelta -= oneCellOutlineSizeIncrease;
			var outline = outlineImage.rectTransform;
			outline.localPosition += shiftLeftHalf;// start off-screen extend on-screen

		}
		isRightEdgeActive = isRightEdge;
	}


	public GearIdentifier GetGearIdentifier()
	{
		return equipmentData.dynamicGearData.gearIdentifier;
	}

	public RectTransform GetSlotTooltipTransform()
	{
		return tooltipPointTransform;
	}

	public void OnPressSelectCell()
	{
		if (OnSelectPressed != null)
		{
			OnSelectPressed(indexOfAllSlots);
		}
	}

	public void OnPressRemoveCell()
	{
		if (OnRemovePressed != null)
		{
			OnRemovePressed(indexOfAllSlots);
		}
	}
}
