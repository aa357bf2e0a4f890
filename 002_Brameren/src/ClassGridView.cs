/*
 * Shows one class card in a grid: icon, rarity background, lock and break-out state, promote
 * buttons, an amount badge and card progress. Selection follows
 * MetaGame.CharacterCards.PreviewingClass, so every enabled cell re-checks it when that value
 * changes. Refresh runs all the Update steps in a fixed order from ClassGridViewData. Presses can
 * preview the class, show a tooltip or start a break-out unlock through the server with a reward
 * display. Tutorial lookup objects are added as named children on request.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ClassGridViewCell : SelectableViewCell<ClassGridViewData>
{
	// Constants
	private static readonly Color LOCKED_BACKGROUND_COLOR = new Color(58f / 255f, 58f / 255f, 58f / 255f, 1);

	// Serialized
	public Graphic[] CellPressRaycastables;

	/// <summary>
	/// The plain grayscale material is used on the class image, and the town-tier one on the sign
	/// paper graphics of outside classes.
	/// </summary>
	[SerializeField]
	private Material grayscaleUIMaterial = null;
	[SerializeField]
	private Material grayscaleUIMaterialTownTier = null;
	[SerializeField]
	private RectTransform tooltipLocation = null;
	[SerializeField]
	private GameObject LevelProgressContainer = null;
	[SerializeField]
	private GameObject teamSelectButtonContainer = null;
	[SerializeField]
	private GameObject teamSelectButtonInfo = null;
	[SerializeField]
	private GameObject teamSelectButtonPromote = null;
	[SerializeField]
	private GameObject[] unlockedObjects = null;
	[SerializeField]
	private GameObject[] lockedObjects = null;
	[SerializeField]
	private GameObject[] lockedInfoObjects = null;
	[SerializeField]
	private GameObject[] breakOutObjects = null;
	[SerializeField]
	private MaskableGraphic[] allTownSignPaperGraphics = null;
	[SerializeField]
	private Text unlockAtRankText = null;
	[SerializeField]
	private RawImage image = null;
	[SerializeField]
	private ClassCardProgress cardProgress = null;

	// BO2 Ace Recolour
	[SerializeField]
	private GameObject selectedBackgroundObject = null;
	[SerializeField]
	private GameObject notSelectedBackgroundObject = null;
	[SerializeField]
	private Image[] selectedBackgrounds = null;
	[SerializeField]
	private Image[] notSelectedBackgrounds = null;
	[SerializeField]
	private Image rarityBackground = null;

	[SerializeField]
	private GameObject amountIndicatorContainer = null;
	[SerializeField]
	private Text amountIndicatorText = null;
	[SerializeField]
	private Image amountIndicatorBackgroundColor = null;

	[SerializeField]
	private Transform chooseClassTransform = null;
	[SerializeField]
	private Transform promoteClassTransform = null;
	[SerializeField]
	private GameObject promoteContainer = null;

	// Other ace recolor objects
	[SerializeField]
	private GameObject ingameDeadContainer = null;

	// Lookup
	[HideInInspector]
	public bool preventInteraction = false;
	/// <summary>
	/// Invoked on every press unless preventInteraction is set, before the outside-class and
	/// availability checks, so it also fires for those cells.
	/// </summary>
	public System.Action<PlayerClassIdentifier> buttonRelay;

	/// <summary>
	/// Created the first time SetTutorialMarkers runs and reused afterwards.
	/// </summary>
	private GameObject classCellLookUpInstance;
	private GameObject chooseClassLookUpInstance;
	private GameObject chooseClassPromoteLookUpInstance;

	protected override void Awake()
	{
		// Starts in the not-selected look until Refresh works out the real state.
		base.Awake();

		GUIUtil.SetActive(selectedBackgroundObject, false);
		GUIUtil.SetActive(notSelectedBackgroundObject, true);
	}

	/// <summary>
	/// The subscription is paired with the removal in OnDisable, so only enabled cells react to
	/// preview changes.
	/// </summary>
	private void OnEnable()
	{
		// Preview changed
		MetaGame.CharacterCards.PreviewingClass.onValueChange += this.OnPreviewingChanged;
	}

	public override void OnDisable()
	{
		// Preview changed
		if (SingleSceneSingleton<MetaGame>.Exists)
			MetaGame.CharacterCards.PreviewingClass.onValueChange -= this.OnPreviewingChanged;

		base.OnDisable();
	}

	private void OnPreviewingChanged(CharacterCardsFNModel source, PlayerClassIdentifier oldValue, PlayerClassIdentifier newValue)
	{
		// The old and new values are ignored. Each cell compares the current preview against its
		// own class.
		this.UpdateSelectedState();
	}

	/// <summary>
	/// Refreshes the current cell with data.
	/// </summary>
	public override void Refresh()
	{
		// Every Update step reads this.data, so the whole refresh is skipped without data.
		if(this.data == null)
		{
			Debug.LogError("ClassGridViewCell data == null, this should not be happening but still logging for debug purposes.");
			return;
		}

		this.UpdateSelectedState();
		this.UpdateLockState();
		this.UpdateClassIcon();
		this.UpdateClassBackground();
		this.UpdateAmount();
		CardRarityIdentifier currentRarity = MetaGame.CharacterCards.GetCurrentRarity(this.data.classIdentifier);
		// Replaces the progress data with a new object built from the class's current rarity.
		this.cardProgress.data.value = new ClassCardProgressData(this.data.classIdentifier, currentRarity);

		// Outside classes stop receiving raycasts, so presses cannot reach the cell.
		foreach (Graphic graphic in this.CellPressRaycastables)
		{
			graphic.raycastTarget = !this.data.showingOutsideClasses;
		}

		base.Refresh();
	}

	private void UpdateAmount()
	{
		// Zero hides the badge. Any other value, negative included, shows it with the data's
		// background colour.
		if(this.data.amount == 0)
		{
			GUIUtil.SetActive(this.amountIndicatorContainer, false);
			return;
		}

		GUIUtil.SetActive(this.amountIndicatorContainer, true);
		GUIUtil.SetText(this.amountIndicatorText, this.data.amount.ToString());
		GUIUtil.SetImageColor(this.amountIndicatorBackgroundColor, this.data.backgroundColor);
	}

	private void UpdateClassBackground()
	{
		Color rarityColor;

		// Dead overrides unlocked. A cell with isUnlocked and showIngameDead both true still gets
		// the locked gray, which is 58/255 on each channel.
		if (this.data.showIngameDead)
			rarityColor = LOCKED_BACKGROUND_COLOR;
		else if (this.data.isUnlocked)
			rarityColor = this.data.backgroundColor;
		else
			rarityColor = LOCKED_BACKGROUND_COLOR;

		GUIUtil.SetImageColor(this.rarityBackground, rarityColor);

		// BO2 Ace Color
		foreach(var backgroundGraphic in this.selectedBackgrounds)
		{
			GUIUtil.SetImageColor(backgroundGraphic, rarityColor);
		}

		foreach(var backgroundGraphic in this.notSelectedBackgrounds)
		{
			GUIUtil.SetImageColor(backgroundGraphic, rarityColor);
		}
	}

	private void UpdateSelectedState()
	{
		// Compares the globally previewed class with this cell's class. The team-select buttons
		// appear only on the selected cell.
		bool isSelected = MetaGame.CharacterCards.PreviewingClass.value == this.data.classIdentifier;

		// Never show the outside classes as selected.
		if(this.data.showingOutsideClasses)
		{
			isSelected = false;
		}

		GUIUtil.SetActive(this.selectedBackgroundObject, isSelected);
		GUIUtil.SetActive(this.notSelectedBackgroundObject, !isSelected);
		GUIUtil.SetActive(this.teamSelectButtonContainer, isSelected);

		if(isSelected)
		{
			// Make sure selected card is always on top during animations.
			this.transform.SetAsLastSibling();
		}
	}

	private void UpdateLockState()
	{
		// Level progress needs both showLevelProgress and isUnlocked.
		GUIUtil.SetActive(this.LevelProgressContainer, this.data.showLevelProgress && this.data.isUnlocked);

		if (this.data.showingOutsideClasses)
		{
			// The info and promote buttons are left untouched for outside classes. Only the
			// container is hidden.
			GUIUtil.SetActive(this.promoteContainer, false);
		}
		else
		{
			PlayerCardsData playerCardsData = MetaGame.CharacterCards.GetCardData(this.data.classIdentifier);
			bool hasEnoughCards = MetaGame.CharacterCards.HasEnoughCardsToPromote(playerCardsData);

			// If there are enough cards, the promote container and promote button show. Otherwise
			// the info button shows instead.
			GUIUtil.SetActive(this.promoteContainer, hasEnoughCards);
			GUIUtil.SetActive(this.teamSelectButtonInfo, !hasEnoughCards);
			GUIUtil.SetActive(this.teamSelectButtonPromote, hasEnoughCards);
		}

		GUIUtil.SetActive(this.unlockedObjects, this.data.isUnlocked);
		GUIUtil.SetActive(this.lockedObjects, !this.data.isUnlocked);

		// Locked info appears only for an unavailable class in the regular grid.
		bool showLockedInfo = !this.data.isAvailable && !this.data.showingOutsideClasses;

		if (showLockedInfo)
		{
			string lockedText = string.Empty;

			int rankToUnlock = DataManager.UserLevelModel.GetLevelToUnlockClass(this.data.classIdentifier);
			bool isWarrantClass = DataManager.PlayerClassModel.IsClassUnlockedInGrandPrize(this.data.classIdentifier);

			// A nonzero rank gives "<rank word> N", for example rank 5 gives "<translation> 5".
			// Otherwise the warrant title is used, and if neither applies the text is empty.
			if (rankToUnlock != 0)
			{
				string rankPrefix = TSLocalization.GetTranslation("common_rank");
				lockedText = $"{rankPrefix} {rankToUnlock}";
			}
			else if (isWarrantClass)
			{
				lockedText = TSLocalization.GetTranslation("warrant_title");
			}

			GUIUtil.SetText(this.unlockAtRankText, lockedText);
		}

		GUIUtil.SetActive(this.lockedInfoObjects, showLockedInfo);

		// Here the class is available and not an outside class. Break-out objects show only when
		// it is still locked.
		if (!showLockedInfo && !this.data.showingOutsideClasses)
			GUIUtil.SetActive(this.breakOutObjects, !this.data.isUnlocked);
	}

	/// <summary>
	/// Resets class icon animation and refreshes images used in the cell.
	/// </summary>
	public void UpdateClassIcon()
	{
		// The icon id is "Character" + identifier + "00_picture". Grave data uses
		// "CharacterGrave00_picture".
		string iconPrefix = $"Character";
		string iconPostfix = $"00";

		// if is grave data, use grave icon (player character type)
		string id = this.data.isGrave ? $"{iconPrefix}{"Grave"}{iconPostfix}_picture" : $"{iconPrefix}{data.classIdentifier}{iconPostfix}_picture";
		IconBundle.LoadIconToImage(this.image, IconFolderTypes.Classes, IconSizeTypes.X512, id);

		// For outside classes, only the sign paper graphics get their material changed. The image
		// material is not assigned in this branch.
		if(this.data.showingOutsideClasses)
		{
			// Town tier icons are on paper, need to change material as well
			if(this.data.isAvailable)
			{
				foreach (MaskableGraphic maskableGraphic in this.allTownSignPaperGraphics)
				{
					maskableGraphic.material = null;
				}
			}
			else
			{
				// Needs grayscale material on paper and image
				foreach (MaskableGraphic maskableGraphic in this.allTownSignPaperGraphics)
				{
					maskableGraphic.material = this.grayscaleUIMaterialTownTier;
				}
			}
		}
		else
		{
			// Regular class data, sets to grayscale controlled by data
			this.image.material = this.data.isAvailable ? null : this.grayscaleUIMaterial;
		}

		// If use ghost material, always grayscale.
		if (data.useGhostMaterial)
		{
			// Applied last, so it overrides the availability choice in both branches.
			this.image.material = this.grayscaleUIMaterial;
		}

		GUIUtil.SetActive(this.ingameDeadContainer, this.data.showIngameDead);
	}

	public void SetTutorialMarkers()
	{
		// Outside the tutorial, no lookup objects are created or renamed.
		if(TutorialStepMessenger.IsInTutorial == false)
			return;

		// Select class in grid view tutorial marker
		string classCellLookUpName = $"Tutorial_ClassCell_{this.data.classIdentifier}".ToLower();
		if(this.classCellLookUpInstance == null)
		{
			this.classCellLookUpInstance = new GameObject(classCellLookUpName, typeof(RectTransform), typeof(GalraTix.SceneObjectReference));
			this.classCellLookUpInstance.GetComponent<GalraTix.SceneObjectReference>().SetReferenceName(classCellLookUpName);
			// Parented without keeping world position, so it sits at the parent's local origin.
			this.classCellLookUpInstance.transform.SetParent(transform, false);
		}
		else
		{
			this.classCellLookUpInstance.name = classCellLookUpName;
		}

		string chooseClassLookupName = $"Tutorial_ChooseClass_{this.data.classIdentifier}".ToLower();
		if (this.chooseClassLookUpInstance == null)
		{
			// Placed under the choose-class transform so the tutorial can point at that button.
			this.chooseClassLookUpInstance = new GameObject(chooseClassLookupName, typeof(RectTransform), typeof(GalraTix.SceneObjectReference));
			this.chooseClassLookUpInstance.GetComponent<GalraTix.SceneObjectReference>().SetReferenceName(chooseClassLookupName);
			this.chooseClassLookUpInstance.transform.SetParent(this.chooseClassTransform, false);
		}
		else
		{
			this.chooseClassLookUpInstance.name = chooseClassLookupName;
		}

		string chooseClassPromoteLookupName = $"Tutorial_ChooseClassPromote_{this.data.classIdentifier}".ToLower();
		if (this.chooseClassPromoteLookUpInstance == null)
		{
			// Placed under the promote transform for the promote step of the tutorial.
			this.chooseClassPromoteLookUpInstance = new GameObject(chooseClassPromoteLookupName, typeof(RectTransform), typeof(GalraTix.SceneObjectReference));
			this.chooseClassPromoteLookUpInstance.GetComponent<GalraTix.SceneObjectReference>().SetReferenceName(chooseClassPromoteLookupName);
			this.chooseClassPromoteLookUpInstance.transform.SetParent(this.promoteClassTransform, false);
		}
		else
		{
			this.chooseClassPromoteLookUpInstance.name = chooseClassPromoteLookupName;
		}
	}

	/// <summary>
	/// Shows the class tooltip with the current cell's class.
	/// </summary>
	public void ShowClassTooltip()
	{
		PlayerClassIdentifier classId = data.classIdentifier;

		string title = DataManager.PlayerClassModel.GetTooltipTitle(classId);
		string description = DataManager.PlayerClassModel.GetTooltipDescription(classId);

		// The tooltip opens above tooltipLocation with the title and description from the class
		// model.
		UITooltip.Show(this.tooltipLocation, title, description, TooltipLocation.top);
	}

	public void PreviewClass()
	{
		// Each guard returns silently. Only an available class in the regular grid can be
		// previewed.
		if (preventInteraction)
			return;

		// SHowing outside classes no need to preview
		if(this.data.showingOutsideClasses)
		{
			return;
		}

		// Cant preview unavailable classes
		if(!this.data.isAvailable)
		{	
			return;
		}

		// Setting the value notifies every subscribed cell, then this cell refreshes fully.
		MetaGame.CharacterCards.PreviewingClass.value = this.data.classIdentifier;
		// Refresh cell 
		this.Refresh();		
	}

	// Events
	public override void OnPressCell()
	{
		// Order: relay, then the outside-class exit, then a tooltip for unavailable classes, then
		// a tutorial step, then the break-out attempt, then the preview.
		if (preventInteraction)
			return;

		if (this.buttonRelay != null)
			buttonRelay(this.data.classIdentifier);

		if (this.data.showingOutsideClasses)
			return;

		if (!this.data.isAvailable)
		{
			this.ShowClassTooltip();
			return;
		}

		// Advances the tutorial only when the current step expects a button press.
		if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetIsButton() == true)
		{
			Singleton<TutorialStepMessenger>.Instance.NextStep();
		}

		if (this.data.isAvailable && !this.data.isUnlocked)
		{
			// A missing reward manager or one already showing rewards returns before the preview
			// is set.
			if (!SingleSceneSingleton<RewardManager>.Exists || SingleSceneSingleton<RewardManager>.Instance.IsShowingRewards)
				return;

			// The callback runs with the server result. It sends a purchase event with the class
			// id as an integer string and quantity 1, then selects and previews the class.
			bool calledServer = MetaGame.CharacterCards.TryBreakOutOfJail(this.data.classIdentifier, (bool serverSuccess) =>
			{
				int value = (int)this.data.classIdentifier;
				AnalyticsProduct product = new AnalyticsProduct();
				product.AddItem(value.ToString(), "class", 1);
				MetaAnalytics.SendPurchaseEvent(serverSuccess, "classbreakoutofjail", null, product);

				MetaGame.CharacterCards.TrySelectClass(this.data.classIdentifier);

				PreviewClass();
			});

			// When the request was sent, the reward is shown and the cell is marked unlocked
			// locally before the server answers.
			if(calledServer)
			{
				CompleteRewardData rewardData = CompleteRewardData.CreateCharacterReward(this.data.classIdentifier);
				SingleSceneSingleton<RewardManager>.Instance.PrepareReward(rewardData);
				SingleSceneSingleton<RewardManager>.Instance.ShowPreparedRewards();
				this.data.isUnlocked = true;
				this.Refresh();
				this.PreviewClass();
			}
		}

		// Set selected
		MetaGame.CharacterCards.PreviewingClass.value = this.data.classIdentifier;

		// The preview value has just been set directly rather than through PreviewClass, so the
		// visual update comes from OnPreviewingChanged instead of a full Refresh.
		base.OnPressCell();
	}

	public void OnPressTeamSelectChoose()
	{
		// Like the other press handlers, this advances the tutorial only on a button step before
		// acting.
		if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetIsButton() == true)
		{
			Singleton<TutorialStepMessenger>.Instance.NextStep();
		}

		// Switches the menu into team choose mode for this cell's class.
		SingleSceneSingleton<MenuGUIManager>.Instance.EnableTeamChooseMode(this.data.classIdentifier);
	}

	public void OnPressTeamSelectLoadout()
	{
		if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetIsButton() == true)
		{
			Singleton<TutorialStepMessenger>.Instance.NextStep();
		}

		// Opens the class details screen for this cell's class.
		SingleSceneSingleton<MenuGUIManager>.Instance.ShowClassDetails(this.data.classIdentifier);
	}
}

// Data object for the Cell Data, GridView allows adding any data
[System.Serializable]
public class ClassGridViewData
{
	/// <summary>
	/// Only this flag is set by the constructor. The other fields start at false or zero, except
	/// showLevelProgress, which starts true.
	/// </summary>
	public bool showingOutsideClasses;
	public PlayerClassIdentifier classIdentifier;
	public bool isAvailable;
	public bool isUnlocked;
	public bool isGrave;
	public bool showIngameDead;
	public bool showLevelProgress = true;
	public Color backgroundColor;
	public int amount;
	public bool useGhostMaterial;

	public ClassGridViewData(bool showingOutsideClasses)
	{
		this.showingOutsideClasses = showingOutsideClasses;
	}
}
