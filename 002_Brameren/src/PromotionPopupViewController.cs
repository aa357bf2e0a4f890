/*
 * Popup that shows a class's current card rarity beside the rarity a promotion would reach, with
 * card counts, promote cost and possible unlocks, and lets the player promote. SetClass must be
 * called before the popup appears, because ViewWillAppear reads the cached identifier to fetch
 * card data and fill every view. The rarity list buttons call OnRarityDown and OnRarityUp to
 * preview unlocks for other rarity steps without changing any data. OnPressPromote asks the card
 * system to promote, sends analytics from the server callback, then closes the popup and shows the
 * reward.
 */
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

public class PromotionPopupViewController : PopupMenuViewController 
{
	[SerializeField] private ClassGridViewCell classCellPrefab;
	[Header("Promote Classes")]
	[SerializeField] private ClassPromoteView promoteCurrent;
	[SerializeField] private ClassPromoteView promoteNext;
	[SerializeField] private GameObject promoteArrowObject;
	[Header("Promote Buttons & Coloring")]
	[SerializeField] private GameObject promoteOffContainer;
	[SerializeField] private GameObject promoteOnContainer;
	[SerializeField] private Text[] promoteCostTexts;
	[SerializeField] private NicestOutline[] promoteCostTextsOutlines;
	[SerializeField] private Color notEnoughSpursTextColor = Color.white;
	[SerializeField] private Color notEnoughSpursTextOutlineColor = Color.white;
	[Header("Unlocks")]
	[SerializeField] private PossibleUnlocksObject possibleUnlocks;
	[Header("Rarity")]
	[SerializeField] private RarityList rarityList;
	/// <summary>
	/// Class set by SetClass and read by every later handler; it holds the enum's zero value until
	/// SetClass is called.
	/// </summary>
	private PlayerClassIdentifier cachedIdentifier;
	/// <summary>
	/// The cost texts' prefab colors are captured once, on first appear, because later appears
	/// overwrite them with the not-enough colors.
	/// </summary>
	private bool didSetOriginalColors = false;
	private Color originalPromoteCostTextColor;
	private Color originalPromoteCostTextOutlineColor;
	/// <summary>
	/// Cell clones owned by this popup; RegenerateClassCells destroys them before making new ones,
	/// so repeated appears don't pile up cells.
	/// </summary>
	private ClassGridViewCell promoteCurrentCellInstance;
	private ClassGridViewCell promoteNextCellInstance;

	[System.Serializable]
	public class ClassPromoteView
	{
		public GameObject container;
		public RectTransform classCellParent;
		public Text rarityText;
		public ClassCardProgress cardProgress;

		public void SetData(PlayerClassIdentifier identifier, CardRarityIdentifier rarity, bool isMaxRarity = false)
		{
			// With isMaxRarity the whole container is hidden and nothing else is set, so the
			// next-rarity column disappears for a class that can't be promoted further.
			GUIUtil.SetActive(container, isMaxRarity == false);
			if(isMaxRarity)
				return;
			GUIUtil.SetTextLocalization(rarityText, DataManager.CardRarityModel.GetRarityName(rarity));
			Color rarityColor = DataManager.CardRarityModel.GetRarityColor(rarity);
			GUIUtil.SetTextColor(rarityText, rarityColor);
			cardProgress.data.value = new ClassCardProgressData(identifier, rarity);
		}

		public Transform GetClassCellParent()
		{
			return classCellParent;
		}
	}

	[System.Serializable]
	public class RarityList
	{
		public Text commonAmountText;
		public Text uncommonAmountText;
		public Text rareAmountText;
		public Text epicAmountText;
		public Text legendaryAmountText;
		public GameObject commonOutline;
		public GameObject uncommonOutline;
		public GameObject rareOutline;
		public GameObject epicOutline;
		public GameObject legendaryOutline;

		public void SetData(PlayerCardsData cardData)
		{
			GUIUtil.SetText(commonAmountText, cardData.cardCountCommon.ToString());
			GUIUtil.SetText(uncommonAmountText, cardData.cardCountUncommon.ToString());
			GUIUtil.SetText(rareAmountText, cardData.cardCountRare.ToString());
			GUIUtil.SetText(epicAmountText, cardData.cardCountEpic.ToString());
			GUIUtil.SetText(legendaryAmountText, cardData.cardCountLegendary.ToString());
		}

		public void UpdateOutline(CardRarityIdentifier activeRarity)
		{
			// Exactly one outline is shown, the one matching activeRarity; a value outside Common
			// to Legendary hides all five.
			GUIUtil.SetActive(commonOutline, activeRarity == CardRarityIdentifier.Common);
			GUIUtil.SetActive(uncommonOutline, activeRarity == CardRarityIdentifier.Uncommon);
			GUIUtil.SetActive(rareOutline, activeRarity == CardRarityIdentifier.Rare);
			GUIUtil.SetActive(epicOutline, activeRarity == CardRarityIdentifier.Epic);
			GUIUtil.SetActive(legendaryOutline, activeRarity == CardRarityIdentifier.Legendary);
		}
	}

	public void SetClass(PlayerClassIdentifier identifier)
	{
		cachedIdentifier = identifier;
	}

	public override void ViewWillAppear(bool animated)
	{
		PlayerCardsData cardData = MetaGame.CharacterCards.GetCardData(cachedIdentifier);
		if(cardData == null)
			return;

		CardRarityIdentifier currentRarity = cardData.activeRarity;
		// Next rarity is clamped, so Legendary + 1 stays Legendary and the name and color lookups
		// stay in range. Whether promotion is possible comes from CanPromoteFromRarity instead.
		CardRarityIdentifier nextRarity = currentRarity + 1;
		if(nextRarity > CardRarityIdentifier.Legendary)
			nextRarity = CardRarityIdentifier.Legendary;
		bool isMaxRarity = DataManager.CardRarityModel.CanPromoteFromRarity(currentRarity) == false;

		RegenerateClassCells(currentRarity, nextRarity);
		promoteCurrent.SetData(cachedIdentifier, currentRarity);
		promoteNext.SetData(cachedIdentifier, nextRarity, isMaxRarity);
		GUIUtil.SetActive(promoteArrowObject, !isMaxRarity);

		int avaliableCount = cardData.GetCardsAvailableForCurrentRarity();
		int requiredCount = DataManager.CardRarityModel.GetCardsRequiredForPromote(currentRarity);
		// The enabled button shows when cards suffice and the disabled one otherwise; at max
		// rarity both are hidden. For example, 8 available against 10 required shows the off
		// container.
		bool textCountMadeIt = avaliableCount >= requiredCount;
		GUIUtil.SetActive(promoteOnContainer, textCountMadeIt && (isMaxRarity == false));
		GUIUtil.SetActive(promoteOffContainer, textCountMadeIt == false && (isMaxRarity == false));
		int promoteCost = DataManager.CardRarityModel.GetPromoteCost(currentRarity);
		GUIUtil.SetTextNumber(promoteCostTexts, promoteCost);
		if(!didSetOriginalColors)
		{
			// Only element 0 is read, so all cost texts share one original color and both arrays
			// must be non-empty.
			originalPromoteCostTextColor = promoteCostTexts[0].color;
			originalPromoteCostTextOutlineColor = (Color)promoteCostTextsOutlines[0].Outlines[0].ColorNew;
			didSetOriginalColors = true;
		}
		// With 100 spurs and a cost of 100 the difference is 0, so the cost keeps its original
		// colors; with 99 spurs it switches to the not-enough colors. Only each text's first
		// outline is recolored.
		bool isEnoughSpurs = (SingleSceneSingleton<PlayerProfile>.Instance.Spurs.value - promoteCost >= 0);
		GUIUtil.SetTextColor(promoteCostTexts, isEnoughSpurs ? originalPromoteCostTextColor : notEnoughSpursTextColor);
		for(int i = 0; i < promoteCostTextsOutlines.Length; i++)
		{
			promoteCostTextsOutlines[i].Outlines[0].ColorNew = isEnoughSpurs ? originalPromoteCostTextOutlineColor : notEnoughSpursTextOutlineColor;
		}

		rarityList.SetData(cardData);
		rarityList.UpdateOutline(cardData.activeRarity);
		// The unlock preview starts at the step from the active rarity to the next one; unlike
		// nextRarity, this value is not clamped.
		CardRarityIdentifier afterPromoteRarity = cardData.activeRarity + 1;
		possibleUnlocks.SetData(cachedIdentifier, cardData.activeRarity, afterPromoteRarity);

		MetaGame.Tutorial.TriggerOnDemandTutorial (TutorialChaptersIdentifier.ODPromoInfo);
	}

	/// <summary>
	/// Destroys any previous cells, then clones the class cell prefab under each promote column.
	/// Each clone is tinted with the from or to rarity color and shown as unlocked without level
	/// progress.
	/// </summary>
	private void RegenerateClassCells(CardRarityIdentifier fromRarity, CardRarityIdentifier toRarity)
	{
		if(promoteCurrentCellInstance != null)
			Destroy(promoteCurrentCellInstance.gameObject);
		if(promoteNextCellInstance != null)
			Destroy(promoteNextCellInstance.gameObject);

		Transform currentCellParent = promoteCurrent.GetClassCellParent();
		ClassGridViewCell clonedCell = Instantiate(classCellPrefab, currentCellParent);
		clonedCell.data = new ClassGridViewData(true)
		{
			showingOutsideClasses = true,
			classIdentifier = cachedIdentifier,
			isAvailable = true,
			isUnlocked = true,
			showLevelProgress = false,
			backgroundColor = DataManager.CardRarityModel.GetRarityColor(fromRarity),
		};
		clonedCell.Refresh();
		promoteCurrentCellInstance = clonedCell;

		Transform nextCellParent = promoteNext.GetClassCellParent();
		ClassGridViewCell clonedNextCell = Instantiate(classCellPrefab, nextCellParent);
		clonedNextCell.data = new ClassGridViewData(true)
		{
			showingOutsideClasses = true,
			classIdentifier = cachedIdentifier,
			isAvailable = true,
			isUnlocked = true,
			showLevelProgress = false,
			backgroundColor = DataManager.CardRarityModel.GetRarityColor(toRarity),
		};
		clonedNextCell.Refresh();
		promoteNextCellInstance = clonedNextCell;
	}

	public override void ViewDidDisappear(bool animated)
	{
		// Unlock content is cleaned up each time the popup leaves the screen; ViewWillAppear
		// rebuilds it on the next appear.
		possibleUnlocks.Cleanup();
	}

	/// <summary>
	/// Previews the step that ends at the tapped rarity: index 3 outlines the rarity with value 3
	/// and shows unlocks from 2 to 3. The index is cast directly, so button indices must match
	/// CardRarityIdentifier values.
	/// </summary>
	public void OnRarityDown(int rarityIndex)
	{
		CardRarityIdentifier newRarity = (CardRarityIdentifier)rarityIndex;
		rarityList.UpdateOutline(newRarity);
		CardRarityIdentifier afterPromoteRarity = newRarity - 1;
		possibleUnlocks.SetData(cachedIdentifier, afterPromoteRarity, newRarity);
	}

	/// <summary>
	/// Restores the outline and unlock preview to the class's real next step, the same state
	/// ViewWillAppear sets.
	/// </summary>
	public void OnRarityUp()
	{
		PlayerCardsData cardData = MetaGame.CharacterCards.GetCardData(cachedIdentifier);
		if(cardData == null)
			return;

		rarityList.UpdateOutline(cardData.activeRarity);
		CardRarityIdentifier afterPromoteRarity = cardData.activeRarity + 1;
		possibleUnlocks.SetData(cachedIdentifier, cardData.activeRarity, afterPromoteRarity);
	}

	public void OnPressPromote()
	{
		// Rarity is read before promoting so that analytics and the reward describe the step
		// taken, not the new rarity.
		CardRarityIdentifier fromRarity = MetaGame.CharacterCards.GetCurrentRarity(cachedIdentifier);
		// Only a true result closes the popup and shows rewards. The callback receives a server
		// success flag and sends the promote event, plus a purchase event priced from fromRarity's
		// spur cost and card count.
		bool didPromote = MetaGame.CharacterCards.TryPromote(cachedIdentifier, OnNotEnoughCurrency, (bool serverSuccess) => {
			// analytic events
			MetaAnalytics.SendClassPromoteEvent(cachedIdentifier, fromRarity, serverSuccess);

			// Class id is sent as its numeric short value in text form.
			string nameId = ((short)cachedIdentifier).ToString();
			AnalyticsProduct productValue = new AnalyticsProduct();
			int spurs = DataManager.CardRarityModel.GetPromoteCost(fromRarity);
			int cardCount = DataManager.CardRarityModel.GetCardsRequiredForPromote(fromRarity);
			productValue.AddItem(nameId, fromRarity.ToString().ToLower(), cardCount);
			productValue.AddVirtualCurrency(BPCurrencyType.Spurs, spurs);
			AnalyticsProduct productName = new AnalyticsProduct();
			productName.AddItem(nameId, "classpromote", 1);
			MetaAnalytics.SendPurchaseEvent(serverSuccess, "classpromote", productValue, productName);
		});
		if(didPromote)
		{
			// If the current tutorial step is waiting on a button press, this press advances it.
			if(Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetIsButton() == true)
			{
				Singleton<TutorialStepMessenger>.Instance.NextStep();
			}
			// The popup is popped first; then the promotion reward is queued if one exists, and
			// prepared rewards are shown either way.
			Back();
			var rewardData = CompleteRewardData.CreatePromotionReward(cachedIdentifier, fromRarity);
			if(rewardData != null)
			{
				SingleSceneSingleton<RewardManager>.Instance.PrepareReward(rewardData);
			}
			SingleSceneSingleton<RewardManager>.Instance.ShowPreparedRewards();
		}
	}

	/// <summary>
	/// Closes the popup when TryPromote reports too little currency.
	/// </summary>
	private void OnNotEnoughCurrency()
	{
		Back();
	}
}
