/*
 * Draws one store entry inside a store row and routes its purchase. UpdateVisuals records the row
 * owner and the entry, and hides the cell for inactive or null entries. Otherwise it sets the
 * banner, the category image and title, the one matching detail panel (gear stats, strongbox or
 * pokerbox) and the buy buttons. The entry's rewardValue string is parsed into a gear, strongbox
 * rewards or pokerbox identifier depending on rewardCategory, and each method that needs the
 * identifier repeats that parse. A buy press goes up through the owning row; when a purchase
 * succeeds, ShowRewardForId hands the reward to the scene's RewardManager and redraws the cell.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;
using EnhancedUI.EnhancedScroller;
using EnhancedUI;

public partial class StoreCell : MonoBehaviour, ITownPurchaseSource
{
	/// <summary>
	/// mainContainer holds the whole visible cell; UpdateVisuals switches it off for inactive
	/// entries while this component itself stays enabled.
	/// </summary>
	[Header("General")]
	[SerializeField] GameObject mainContainer = null;
	[SerializeField] TownCellInsideBanner banner = null;
	[SerializeField] Text titleText = null;
	[SerializeField] RawImage mainImage = null;
	[SerializeField] Image backgroundGradientImage = null;

	[Header("Gears Specific")]
	[SerializeField] GameObject gearContainer = null;
	/// <summary>
	/// Shown while the gear is still locked, because UpdateGearContainer ties it to the player's
	/// isUnlocked flag.
	/// </summary>
	[SerializeField] GameObject gearOutOfStockObject = null;
	/// <summary>
	/// Shared by the locked text (rank needed to unlock) and the purchased text; UpdateVisuals
	/// writes it only in those two gear states.
	/// </summary>
	[SerializeField] Text gearUnlocksAtText = null;
	[SerializeField] GearActionContainer gearCooldownAction = null;
	[SerializeField] GearActionContainer gearAmmoAction = null;
	[SerializeField] GearActionContainer gearTargetAction = null;
	[SerializeField] GearActionContainer gearRangeAction = null;
	[SerializeField] GearActionContainer gearUseAction = null;
	[SerializeField] GearActionContainer gearSizeAction = null;

	[Header("Strongbox Specific")]
	[SerializeField] GameObject strongboxContainer = null;
	[SerializeField] GuarenteedStrongboxRewardsView strongboxGuarenteedView = null;

	[Header("Pokerbox Specific")]
	[SerializeField] GameObject pokerboxContainer = null;
	[SerializeField] Text pokerboxGuarenteedText = null;

	[Header("Buttons")]
	[SerializeField] TownCellBuyButton buyNormalButton = null;
	[SerializeField] TownCellBuyButton buyOnSaleButton = null;

	//--------------------------------------------------------------------------------------------------------------

	StoreRowCell owner;
	/// <summary>
	/// owner and data are set only by UpdateVisuals, and the event handlers below read them, so a
	/// cell must be given its entry before it can be pressed or clicked.
	/// </summary>
	StoreRowCellData.StoreEntryData data;

	//--------------------------------------------------------------------------------------------------------------

	public void UpdateVisuals(StoreRowCell owner, StoreRowCellData.StoreEntryData data)
	{
		this.owner = owner;
		this.data = data;

		// A null entry counts as inactive, so the container is hidden before any field is read.
		bool active = data != null && data.isActive;
		mainContainer.SetActive(active);
		if(!active)
		{
			return;
		}

		// onSale is passed as false here, so the banner colour comes from the BestValue or
		// MostPopular setting, or is black for any other banner type.
		Color insideBannerColor = TownCellInsideBanner.GetBackgroundColor(data.bannerType, false);
		banner.Set(data.bannerType, insideBannerColor);

		// Each Update*Container call hides its container unless the entry's rewardCategory matches
		// it, so at most one of the three panels stays visible.
		UpdateMainElements();

		UpdateGearContainer();
		UpdateStrongboxContainer();
		UpdatePokerboxContainer();

		bool onSale = false;
		// Both prices are formatted up front because every button branch below passes the same two
		// strings.
		string priceString = GUIUtil.CalculateNumberString(data.currentCost);
		string oldPriceString = GUIUtil.CalculateNumberString(data.oldCost);
		BPCurrencyType currencyType = data.costCurrency;

		if(data.rewardCategory == RewardCategory.Gear)
		{
			GearIdentifier gearId;
			// When rewardValue does not name a gear, the entry falls back to the same button logic
			// as non-gear items.
			if(IdentifierExtensions.EnumExtensions.TryParseIdentifierEnum(data.rewardValue, out gearId))
			{
				PlayerGearData playerGearData;
				if(!MetaGame.Gears.TryGetGearData(gearId, out playerGearData))
				{
					return;
				}

				bool isUnlocked = playerGearData.isUnlocked;
				bool isPurchased = playerGearData.isPurchased;
				// Worked states: unlocked and not purchased shows a buy button. Purchased, or
				// still locked, leaves both buttons hidden and goes on to the status text below.
				bool stateNormal = !isPurchased && isUnlocked && !onSale;
				bool stateOnSale = !isPurchased && isUnlocked && onSale;

				// Currency, Prices
				buyNormalButton.Set(stateNormal, currencyType, priceString, oldPriceString);
				buyOnSaleButton.Set(stateOnSale, currencyType, priceString, oldPriceString);

				// Texts for gear
				if(!isUnlocked)
				{
					string unlocksAtString = TSLocalization.GetTranslation("town_availableatrank");
					int unlocksOnLevel = DataManager.UserLevelModel.GetLevelToUnlockGear(gearId);
					// With a translation T and an unlock level of 12, the label reads "T 12".
					GUIUtil.SetText(gearUnlocksAtText, string.Format("{0} {1}", unlocksAtString, unlocksOnLevel));
				}
				else if(playerGearData.isUnlocked && playerGearData.isPurchased)
				{
					GUIUtil.SetTextLocalization(gearUnlocksAtText, "town_purchased");
				}
			}
			else
			{
				buyNormalButton.Set(!onSale, currencyType, priceString, oldPriceString);
				buyOnSaleButton.Set(onSale, currencyType, priceString, oldPriceString);
			}
		}
		else
		{
			// Currency, Prices
			buyNormalButton.Set(!onSale, currencyType, priceString, oldPriceString);
			buyOnSaleButton.Set(onSale, currencyType, priceString, oldPriceString);
		}
	}

	/// <summary>
	/// Sets the gradient tint, main image and title for the entry's category. The title starts as
	/// the town record's title key, and only the strongbox case replaces it with the strongbox
	/// title.
	/// </summary>
	void UpdateMainElements()
	{
		// Texture
		string textKey = DataManager.TownModel.GetTitleName(data.townIdentifier);

		switch(data.rewardCategory)
		{
			case RewardCategory.Gear:
			{
				GearIdentifier gearId;
				if(!IdentifierExtensions.EnumExtensions.TryParseIdentifierEnum(data.rewardValue, out gearId))
				{
					Debug.LogError("StoreCell::UpdateMainElements: Unable to parse rewardvalue to gearidentifier");
					return;
				}

				Color rarityColor = DataManager.GearModel.GetGearRarityColor(gearId);
				SetBackgroundGradientColor(rarityColor);

				// The icon name is the lower-cased reward value behind a prefix, so a value "Abc"
				// loads "gear_abc" from the 512-size gear icons.
				string iconName = string.Format("gear_{0}", data.rewardValue.ToString().ToLower());
				IconBundle.LoadIconToImage(mainImage, IconFolderTypes.Gears, IconSizeTypes.X512, iconName);
			}
			break;

			case RewardCategory.Strongbox:
			{
				Color rarityColor = Color.white;
				// Every strongbox entry is tinted from the same single settings entry, whichever
				// box it holds.
				DataManager.SettingsModel.TryGetValue(SettingsIdentifier.StrongboxRarityRare, out rarityColor);
				SetBackgroundGradientColor(rarityColor);

				// CommonGadgetry is used when rewardValue does not parse as a strongbox rewards
				// id; a parsed id is mapped to its box through StrongboxRewardsModel.
				StrongboxIdentifier strongboxId = StrongboxIdentifier.CommonGadgetry;
				StrongboxRewardsIdentifier strongboxRewardsId;
				if(IdentifierExtensions.EnumExtensions.TryParseIdentifierEnum(data.rewardValue, out strongboxRewardsId))
				{
					strongboxId = DataManager.StrongboxRewardsModel.GetStrongboxIdentifierFromId(strongboxRewardsId);
				}

				// Texture and name
				mainImage.texture = DataManager.StrongboxModel.GetStrongboxTexture(strongboxId);
				textKey = DataManager.StrongboxModel.GetStrongboxTitle(strongboxId);
			}
			break;

			case RewardCategory.Pokerbox:
			{
				Color rarityColor = Color.white;
				DataManager.SettingsModel.TryGetValue(SettingsIdentifier.PokerboxRarityRare, out rarityColor);
				SetBackgroundGradientColor(rarityColor);

				string iconName = string.Format("pokerbox_{0}", data.rewardValue.ToString().ToLower());
				IconBundle.LoadIconToImage(mainImage, IconFolderTypes.PokerBoxes, IconSizeTypes.X512, iconName);
			}
			break;
		}

		GUIUtil.SetTextLocalization(titleText, textKey);
	}
	/// <summary>
	/// Example: an image alpha of 0.4 and a rarity colour of (1, 0.5, 0, 1) give a tint of (1, 0.5,
	/// 0, 0.4).
	/// </summary>
	void SetBackgroundGradientColor(Color rgb)
	{
		// Get alpha first so it can be the same as the one set on the image (starting alpha)
		float alpha = backgroundGradientImage.color.a;

		// Do the tint but using the same alpha as before
		rgb.a = alpha;
		GUIUtil.SetImageColor(backgroundGradientImage, rgb);
	}

	/// <summary>
	/// Shows the gear stats panel for gear entries and only hides it for other categories. Each
	/// failed lookup (parse, player data, gear record) stops before the stat rows are filled.
	/// </summary>
	void UpdateGearContainer()
	{
		bool active = data.rewardCategory == RewardCategory.Gear;
		GUIUtil.SetActive(gearContainer, active);
		if(!active)
		{
			return;
		}

		// Get identifier
		GearIdentifier gearId;
		if(!IdentifierExtensions.EnumExtensions.TryParseIdentifierEnum(data.rewardValue, out gearId))
		{
			return;
		}

		// Get data, is the gear unlocked?
		PlayerGearData playerGearData;
		if(!MetaGame.Gears.TryGetGearData(gearId, out playerGearData))
		{
			return;
		}
		GUIUtil.SetActive(gearOutOfStockObject, !playerGearData.isUnlocked);

		// Actual gear inside the cell
		GearRecord gearRecord = DataManager.GearModel.GetGearRecord(gearId);
		if(gearRecord == null)
		{
			return;
		}

		// Values
		gearCooldownAction.Set(true, gearRecord.cooldown);
		// The cooldown, durability and slot rows are always shown; ammo, target and range follow
		// the record's uiShow flags.
		gearAmmoAction.Set(gearRecord.uiShowAmmo, gearRecord.uses);
		gearTargetAction.Set(gearRecord.uiShowTarget, gearRecord.target);
		gearRangeAction.Set(gearRecord.uiShowRange, gearRecord.range);
		gearUseAction.Set(true, gearRecord.durabilityValue);
		gearSizeAction.Set(true, gearRecord.slots);
	}
	void UpdateStrongboxContainer()
	{
		bool active = data.rewardCategory == RewardCategory.Strongbox;
		GUIUtil.SetActive(strongboxContainer, active);
		if(!active)
		{
			return;
		}

		StrongboxRewardsIdentifier strongboxRewardsId;
		IdentifierExtensions.EnumExtensions.TryParseIdentifierEnum(data.rewardValue, out strongboxRewardsId);

		// For strongbox we do the updating here since it's a small class
		strongboxGuarenteedView.Set(strongboxRewardsId);
	}
	void UpdatePokerboxContainer()
	{
		bool active = data.rewardCategory == RewardCategory.Pokerbox;
		GUIUtil.SetActive(pokerboxContainer, active);
		if(!active)
		{
			return;
		}

		PokerboxIdentifier pokerboxId;
		if(!IdentifierExtensions.EnumExtensions.TryParseIdentifierEnum(data.rewardValue, out pokerboxId))
		{
			return;
		}

		// The guaranteed text comes from PokerboxModel and is set as it is, without a localization
		// lookup.
		string guarenteedText = DataManager.PokerboxModel.GetGuarenteedText(pokerboxId);
		GUIUtil.SetText(pokerboxGuarenteedText, guarenteedText);
	}

	//--------------------------------------------------------------------------------------------------------------
	#region Event bindings

	public void OnPressBuy()
	{
		// RewardManager is not available when playing on the start screen
		// Also we don't want the player to execute a purchase while being in the middle of a prize
		if(!SingleSceneSingleton<RewardManager>.Exists
			|| SingleSceneSingleton<RewardManager>.Instance.IsShowingRewards)
		{
			return;
		}
		// Passes itself as the purchase source, so the result comes back to this cell through
		// ShowRewardForId. The press travels through StoreRowCell and then its table handler.
		owner.OnPressBuy(this, data.townIdentifier);
	}

	public void ShowRewardForId(TownIdentifier identifier, object extraData)
	{
		// Acts only for its own entry's town id; a call for any other id is ignored.
		if(data.townIdentifier != identifier)
		{
			return;
		}

		Debug.Log("ShowRewardForId " + identifier);

		if(data.rewardCategory == RewardCategory.Gear)
		{
			GearIdentifier gearId;
			if(!IdentifierExtensions.EnumExtensions.TryParseIdentifierEnum(data.rewardValue, out gearId))
			{
				return;
			}

			// Makes no sense to give duplicates for things you buy directly
			CompleteRewardData rewardData = CompleteRewardData.CreateGearReward(gearId);
			SingleSceneSingleton<RewardManager>.Instance.PrepareReward(rewardData);
			SingleSceneSingleton<RewardManager>.Instance.ShowPreparedRewards();
		}
		else if(data.rewardCategory == RewardCategory.Strongbox)
		{
			StrongboxRewardsIdentifier strongboxRewardsId;
			if(!IdentifierExtensions.EnumExtensions.TryParseIdentifierEnum(data.rewardValue, out strongboxRewardsId))
			{
				return;
			}

			StrongboxIdentifier boxId = DataManager.StrongboxRewardsModel.GetStrongboxIdentifierFromId(strongboxRewardsId);
			string level = null;
			if(extraData != null)
			{
				// extraData is taken as the level string. Null leaves level null, and any value
				// that is not a string would throw on this cast.
				level = (string)extraData;
			}

			// Create reward data
			CompleteRewardData rewardData = CompleteRewardData.CreateRewardFromStrongbox(boxId, MetaGame.Wanted.GetActiveWantedMultiplier(), level);

			// Nuff to show?
			if(rewardData != null)
			{
				SingleSceneSingleton<RewardManager>.Instance.PrepareReward(rewardData);
				SingleSceneSingleton<RewardManager>.Instance.ShowPreparedRewards();
			}
		}
		else if(data.rewardCategory == RewardCategory.Pokerbox)
		{
			// Get pokerbox
			PokerboxIdentifier pokerboxId;
			if(!IdentifierExtensions.EnumExtensions.TryParseIdentifierEnum(data.rewardValue, out pokerboxId))
			{
				return;
			}

			string level = null;
			if(extraData != null)
			{
				level = (string)extraData;
			}

			// Create reward data
			CompleteRewardData rewardData = CompleteRewardData.CreateFreePokerCardsReward(pokerboxId, level);

			// Nuff to show?
			if(rewardData != null)
			{
				SingleSceneSingleton<RewardManager>.Instance.PrepareReward(rewardData);
				SingleSceneSingleton<RewardManager>.Instance.ShowPreparedRewards();
			}
		}

		// Redraws the cell with the same entry, so state changed by the purchase, such as a gear
		// now marked purchased, reaches the buttons and status text.
		UpdateVisuals(owner, data);
	}

	/// <summary>
	/// Opens the tooltip for the entry's category, anchored at the main image. An unparsable
	/// rewardValue, or any other category, shows nothing.
	/// </summary>
	public void OnImageClick()
	{
		switch(data.rewardCategory)
		{
			case RewardCategory.Gear:
			{
				GearIdentifier gearId;
				if(IdentifierExtensions.EnumExtensions.TryParseIdentifierEnum(data.rewardValue, out gearId))
				{
					UITooltip.ShowGearTooltip(mainImage.transform as RectTransform, gearId);
				}
			}
			break;

			case RewardCategory.Strongbox:
			{
				StrongboxRewardsIdentifier strongboxRewardsId;
				if(IdentifierExtensions.EnumExtensions.TryParseIdentifierEnum(data.rewardValue, out strongboxRewardsId))
				{
					StrongboxIdentifier id = DataManager.StrongboxRewardsModel.GetStrongboxIdentifierFromId(strongboxRewardsId);
					UITooltip.ShowGuaranteedStrongboxTooltip(mainImage.transform as RectTransform, id, strongboxRewardsId, TooltipLocation.Automatic);
				}
			}
			break;

			case RewardCategory.Pokerbox:
			{
				PokerboxIdentifier pokerboxId;
				if(IdentifierExtensions.EnumExtensions.TryParseIdentifierEnum(data.rewardValue, out pokerboxId))
				{
					UITooltip.ShowPokerboxTooltip(mainImage.transform as RectTransform, pokerboxId, TooltipLocation.Automatic);
				}
			}
			break;
		}
	}

	#endregion
}
