/*
 * Game mode panel for ranked expeditions, driven by the player's selected town tier. The tier sets
 * the town sign, the rules popup and the ante shown on the battle button. Starting a game checks
 * the tier's class requirement and then the gold ante. A gold shortfall popup can retry, or move
 * the player to the most expensive tier they can afford. The background image stays registered
 * with the menu manager for this view's lifetime.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankedPlayGameModeView : BaseGameModeView
{
	[SerializeField]
	RawImage backgroundImage;

	void Awake()
	{
		SingleSceneSingleton<MenuGUIManager>.Instance.AddToBackgroundImages (backgroundImage);
	}

	void OnDestroy()
	{
		// The manager can already be gone when this view is destroyed, so the image is
		// unregistered only while the manager exists.
		if (SingleSceneSingleton<MenuGUIManager>.Exists) {
			SingleSceneSingleton<MenuGUIManager>.Instance.RemoveFromBackgroundImages (backgroundImage);
		}
	}

	public override void UpdateView ()
	{
		TownTiersIdentifier townTierIdentifier = SingleSceneSingleton<PlayerProfile>.Instance.TownTierSelected.value;

		BannerToOnlyText ("EXPEDITION");

		TownSignInstance.SetValues (townTierIdentifier, TownSignInfo.Battle, false, true);
		// Makes the sign pressable so that it opens the town tier list.
		TownSignInstance.MakeTownSignPressable (OnPressTownSign);

		MatchAnteIdentifier matchAnteIdentifier = DataManager.TownTiersModel.GetMatchAnteForId (townTierIdentifier);
		int ante = DataManager.MatchAnteModel.GetMatchAnte (matchAnteIdentifier);
		BattleButton.UpdateAnte (ante);
	}

	public override void TryStartGame ()
	{
		TownTiersIdentifier townTierIdentifier = SingleSceneSingleton<PlayerProfile>.Instance.TownTierSelected.value;
		string reasonForDeny, descriptionOfdeny;
		if (SingleSceneSingleton<MetaGame>.Instance.MeetsClassRequirementToPlayTownTier (townTierIdentifier, out reasonForDeny, out descriptionOfdeny) == false) {
			TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, reasonForDeny, descriptionOfdeny, delegate
			{
			});
			return;
		}

		MatchAnteIdentifier matchAnteIdentifier = DataManager.TownTiersModel.GetMatchAnteForId (townTierIdentifier);
		long ante = DataManager.MatchAnteModel.GetMatchAnte( matchAnteIdentifier );
		if (SingleSceneSingleton<PlayerProfile>.Instance.Gold.value < ante)
		{
			long extraGoldNeeded = ante - SingleSceneSingleton<PlayerProfile>.Instance.Gold.value;
			// Result 1 reruns every check. Result 2 chooses a tier whose ante fits within the
			// player's current gold.
			BPPopup.PushNotEnoughCurrencyMessage (BPCurrencyType.Gold, extraGoldNeeded, delegate(int result)
			{
				if (result == 1)
				{
					TryStartGame();
				} else if (result == 2)
				{
					HandleChangeTown( SingleSceneSingleton<PlayerProfile>.Instance.Gold.value );
				}
			}, "popup_notenoughgold_town_message", new BPPopup.ExtraDataNotEnoughCurrency.ExtraButtonData(TSLocalization.GetTranslation("popup_button_change_town") , 1));
			return;
		}

        // A tutorial step waiting on a button press is advanced before the game starts.
        if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetIsButton(null))
        {
            Singleton<TutorialStepMessenger>.Instance.NextStep();
        }

        GameStartParams gameStartParams = new GameStartParams (townTierIdentifier);
		SingleSceneSingleton<MenuGUIManager>.Instance.SwitchToGame (gameStartParams);
	}

	/// <summary>
	/// Picks the unlocked tier with the highest ante not above maxAnte, and the &gt;= test lets
	/// later tiers win ties. For example, 250 gold with antes of 100, 200 and 500 selects the 200
	/// tier.
	/// </summary>
	void HandleChangeTown( long maxAnte )
	{
		TownTiersIdentifier largestID = 0;
		int largestValue = int.MinValue;

		TownTiersIdentifier[] unlockedTiers = DataManager.UserLevelModel.GetAllTownTiersUnlockedForLevel (SingleSceneSingleton<PlayerProfile>.Instance.Level.value);
		for( int i = 0; i < unlockedTiers.Length; i++ )
		{
			MatchAnteIdentifier matchAnteIdentifier = DataManager.TownTiersModel.GetMatchAnteForId( unlockedTiers[i] );
			int ante = DataManager.MatchAnteModel.GetMatchAnte( matchAnteIdentifier );

			if (ante >= largestValue && ante <= maxAnte) {
				largestID = unlockedTiers [i];
				largestValue = ante;
			}
		}

		// When no tier fits, largestID stays 0 and no navigation is queued, but the tier list
		// still opens.
		if (largestID != 0)
		{
			bool useNavigationStack = false;
			Singleton<MenuViewEvents>.Instance.QueueEvent (MenuViewEventType.NavigateToTownTier, largestID, useNavigationStack);
		}
		OnPressTownSign ();
	}

	public override void OnPressTownSign ()
	{
		SingleSceneSingleton<MenuGUIManager>.Instance.PushTownTiersOnRoot (false);
	}

	public override void ShowTownRules ()
	{
		TownTiersIdentifier townTierIdentifier = SingleSceneSingleton<PlayerProfile>.Instance.TownTierSelected.value;
        
		TownTiersRecord townTiersRecord = DataManager.TownTiersModel.GetRecord (townTierIdentifier);
		MatchRulesIdentifier matchRulesIdentifier = DataManager.TownTiersModel.GetMatchRules (townTierIdentifier);

		SingleSceneSingleton<MenuGUIManager>.Instance.ShowTownRulesPopup(townTiersRecord.name, matchRulesIdentifier);
	}

	RankedTownSign TownSignInstance { get { return townSignInstance as RankedTownSign; } }
}
