using System;
using System.Collections.Generic;
using System.Linq;
using Brameren;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SceneKit;
using static TestSession;

/// <summary>
/// The menu's screens and their models as the program joins them: MetaGame and PlayerProfile over
/// the backend client with the offline server (OfflineStubContext), on the engine's frame loop.
/// </summary>
public class MenuTests
{
	static List<int> ServerTeam(Dataset dataset)
	{
		List<int> team = new List<int>();
		dataset.GetSection("profile").Get("class_team_selected", team);
		return team;
	}

	[Fact]
	public void PickingAClassForATeamSlotSwapsItInAndTheServerKeepsTheTeam()
	{
		Dataset dataset = StartSession();
		BreakOut(PlayerClassIdentifier.Sniper, PlayerClassIdentifier.Marauder);
		CharacterCardsFNModel cards = MetaGame.CharacterCards;
		PlayerClassIdentifier leader = cards.TeamSelected[0];
		PlayerClassIdentifier second = cards.TeamSelected[1];
		Assert.NotEqual(PlayerClassIdentifier.None, second);

		// the second class of the team put at the leader's place: the two swap and it leads
		bool? answer = null;
		Assert.True(cards.TrySelectClass(second, 0, ok => answer = ok));
		Assert.Equal(second, cards.TeamSelected[0]);
		Assert.Equal(leader, cards.TeamSelected[1]);
		Assert.Equal(second, cards.LeaderClassSelected.value);
		Assert.True(EngineLoop.StepUntil(() => answer.HasValue, 300));
		Assert.True(answer.Value);
		Assert.Equal(new[] { (int)second, (int)leader }, ServerTeam(dataset).GetRange(0, 2));
		Assert.Equal(second, cards.TeamSelected[0]);

		// the leader moved to the last place: the class that was there swaps in and leads
		PlayerClassIdentifier third = cards.TeamSelected[2];
		answer = null;
		Assert.True(cards.TrySelectClass(second, 2, ok => answer = ok));
		Assert.True(EngineLoop.StepUntil(() => answer.HasValue, 300));
		Assert.True(answer.Value);
		Assert.Equal(new[] { third, leader, second }, cards.TeamSelected);
		Assert.Equal(third, cards.LeaderClassSelected.value);
		Assert.Equal(Array.ConvertAll(cards.TeamSelected, c => (int)c), ServerTeam(dataset).ToArray());
	}

	[Fact]
	public void AStrongboxCountsDownAndOpensEarlyForTheStarsItsMinutesLeftCostIntoItsRewards()
	{
		StartSession();
		StrongBoxFNModel boxes = MetaGame.StrongBox;
		PlayerProfile profile = SingleSceneSingleton<PlayerProfile>.Instance;
		bool? given = null;
		boxes.StrongboxGive(StrongboxIdentifier.Wooden, 1, ok => given = ok);
		Assert.True(EngineLoop.StepUntil(() => given.HasValue && boxes.SlotData[0].state == SlotState.Idle, 300));
		Assert.True(given.Value);
		Assert.Equal(StrongboxIdentifier.Wooden, boxes.SlotData[0].strongboxIdentifier);

		// a box whose countdown never started is not opened
		bool? opened = null;
		boxes.StrongboxOpen(0, (ok, r) => opened = ok);
		Assert.True(EngineLoop.StepUntil(() => opened.HasValue, 300));
		Assert.False(opened.Value);

		bool? counting = null;
		boxes.StrongboxStartCountdown(0, ok => counting = ok);
		Assert.True(EngineLoop.StepUntil(() => counting.HasValue && boxes.SlotData[0].state == SlotState.Countdown, 300));
		Assert.True(counting.Value);
		Assert.True(boxes.IsOpeningAnyStrongbox());

		// the whole countdown costs more stars than a new player has: refused, nothing paid
		float multiplier;
		DataManager.SettingsModel.TryGetValue(SettingsIdentifier.StrongboxCountdownSpeedMultiplier, out multiplier);
		long stars = profile.Stars.value;
		Assert.True(Mathf.CeilToInt(boxes.GetTimeLeftInSecondsToOpenStrongbox(boxes.SlotData[0]) / 60 * multiplier) > stars);
		opened = null;
		boxes.StrongboxOpen(0, (ok, r) => opened = ok);
		EngineLoop.StepUntil(() => false, 30);
		Assert.Equal(stars, profile.Stars.value);
		Assert.Equal(SlotState.Countdown, boxes.SlotData[0].state);

		// with 10 minutes left it costs what the strongbox cell shows, and the rewards come back
		Wait(boxes.GetTimeLeftInSecondsToOpenStrongbox(boxes.SlotData[0]) - 600);
		int cost = Mathf.CeilToInt(boxes.GetTimeLeftInSecondsToOpenStrongbox(boxes.SlotData[0]) / 60 * multiplier);
		Assert.InRange(cost, 1, stars);
		CompleteRewardData reward = null;
		boxes.StrongboxOpen(0, (ok, r) => { opened = ok; reward = r; });
		Assert.True(EngineLoop.StepUntil(() => reward != null && boxes.SlotData[0].state == SlotState.Empty, 300));
		Assert.True(opened.Value);
		Assert.Equal(RewardViewType.Strongbox, reward.rewardViewType);
		Assert.Equal(stars - cost, profile.Stars.value);
		Assert.False(boxes.IsOpeningAnyStrongbox());
	}

	[Fact]
	public void BuyingGoldWithStarsMovesBothBalancesAndTooFewStarsSendNothing()
	{
		Dataset dataset = StartSession();
		PlayerProfile profile = SingleSceneSingleton<PlayerProfile>.Instance;
		long gold = profile.Gold.value, stars = profile.Stars.value;
		long amount = 1;
		while (DataManager.SettingsModel.GetStarsToBuyGoldAmount(amount * 2) <= stars)
		{
			amount *= 2;
		}
		long price = DataManager.SettingsModel.GetStarsToBuyGoldAmount(amount);
		Assert.InRange(price, 1, stars);

		bool? bought = null;
		SingleSceneSingleton<MetaGame>.Instance.BuyGoldDynamicAmount(amount, ok => bought = ok);
		Assert.True(EngineLoop.StepUntil(() => bought.HasValue && profile.Gold.value != gold, 300));
		Assert.True(bought.Value);
		Assert.Equal(gold + amount, profile.Gold.value);
		Assert.Equal(stars - price, profile.Stars.value);

		// more than the stars left buy: refused on the device, the balances stay
		bought = null;
		SingleSceneSingleton<MetaGame>.Instance.BuyGoldDynamicAmount(amount * 1000, ok => bought = ok);
		Assert.False(bought);
		EngineLoop.StepUntil(() => false, 10);
		long serverGold;
		dataset.GetSection("profile").Get("gold", out serverGold, 0L);
		Assert.Equal(gold + amount, serverGold);
		Assert.Equal(stars - price, profile.Stars.value);
	}

	[Fact]
	public void ANicknameTypedInTheSettingsIsStrippedCheckedAndSetAndTheHeaderShowsIt()
	{
		BootToMenu();
		Click("OnPressSettings");
		Click("OnPressChangeInput");

		// an empty name and one shorter than the minimum are refused on the device
		Program.HandleLine("type nickNameInputField");
		Click("OnPressConfirmNickName");
		Assert.Equal("popup_nickname_invalid_title", Popup());
		Click("PopupButton1");
		Program.HandleLine("type nickNameInputField ab");
		EngineLoop.StepUntil(() => false, 120);
		Assert.Equal("popup_nickname_invalid_title", Popup());
		Click("PopupButton1");

		// spaces are taken out as they are typed; the server checks the name, then sets it
		Program.HandleLine("type nickNameInputField Dusty Joe");
		EngineLoop.StepUntil(() => false, 120);
		Click("OnPressConfirmNickName");
		Assert.True(EngineLoop.StepUntil(() => SingleSceneSingleton<PlayerProfile>.Instance.Nick.value == "DustyJoe", 300));
		int changes;
		FoxgloveLoader.Dataset.GetSection("profile").Get("nick_changes_made", out changes, 0);
		Assert.Equal(1, changes);
		Click("OnPressBack");
		Assert.Equal("DustyJoe", UnityEngine.Object.FindObjectOfType<PlayerStatsViewController>().transform.Find("playerNameTextCollection").GetComponent<Text>().text);
	}

	[Fact]
	public void TheTownScreensTabsShowTheirViewsAlsoAfterTheScreenWasHidden()
	{
		StartSession();
		GameObject root = new GameObject("TownViewController", typeof(RectTransform));
		root.SetActive(false);
		TownViewController town = root.AddComponent<TownViewController>();
		TabBarMenuHandler tabs = new GameObject("tabBarMenu", typeof(RectTransform)).AddComponent<TabBarMenuHandler>();
		tabs.transform.SetParent(root.transform, false);
		GameObject tabPrefab = new GameObject("tabPrefab", typeof(RectTransform));
		tabPrefab.SetActive(false);
		Set(tabs, "tabPrefab", tabPrefab.AddComponent<TabBarButton>());
		Set(tabs, "tabContainer", tabs.transform);
		GameObject store = new GameObject("store"), bank = new GameObject("bank");
		store.transform.SetParent(root.transform, false);
		bank.transform.SetParent(root.transform, false);
		Set(town, "tabBarMenu", tabs);
		Set(town, "tableViews", new List<BaseTownTableViewHandler>());
		Set(town, "subViews", new[]
		{
			new TownViewController.TownViewTypeContainer { townViewType = TownViewController.TownViewType.Store, container = store },
			new TownViewController.TownViewTypeContainer { townViewType = TownViewController.TownViewType.Bank, container = bank },
		});
		root.SetActive(true);

		tabs.Select((int)TownViewController.TownViewType.Bank);
		Assert.True(bank.activeSelf);
		Assert.False(store.activeSelf);
		Assert.Equal("bank", town.SelectedTabName);

		// hidden and shown again (its menu page turned off and on), the tabs still switch the views
		root.SetActive(false);
		root.SetActive(true);
		tabs.Select((int)TownViewController.TownViewType.Store);
		Assert.True(store.activeSelf);
		Assert.False(bank.activeSelf);
		Assert.Equal("store", town.SelectedTabName);
	}

	/// <summary>A screen that takes menu events and finishes each when the test says so.</summary>
	class EventScreen : IMenuViewEventHandler
	{
		public readonly List<MenuViewEventHandle> received = new List<MenuViewEventHandle>();

		public void OnMenuViewEvent(MenuViewEventHandle handle, object[] args)
		{
			received.Add(handle);
		}

		public void Finish(MenuViewEventHandle handle)
		{
			Singleton<MenuViewEvents>.Instance.CompleteHandle(handle, this);
		}
	}

	[Fact]
	public void QueuedMenuEventsRunOneTypeAtATimeInPriorityOrderOnceAScreenTakesThemAndEachShowsOnce()
	{
		EngineLoop.Reset();
		MenuViewEvents events = Singleton<MenuViewEvents>.Instance;
		EventScreen menu = new EventScreen();
		events.RegisterHandle(MenuViewEventType.Warrants, menu);
		events.RegisterHandle(MenuViewEventType.Promo, menu);

		// the town tier event comes first and nothing takes it yet: everything behind it waits
		events.QueueEvent(MenuViewEventType.NavigateToTownTier, TownTiersIdentifier.CopperCreek, false);
		events.QueueEvent(MenuViewEventType.Promo);
		events.QueueEvent(MenuViewEventType.Warrants);
		events.QueueEvent(MenuViewEventType.Warrants);
		Assert.Empty(menu.received);
		Assert.True(events.IsCurrentOrUpcomingEvent(MenuViewEventType.NavigateToTownTier));

		EventScreen townTiers = new EventScreen();
		events.RegisterHandle(MenuViewEventType.NavigateToTownTier, townTiers);
		MenuViewEventHandle tier = Assert.Single(townTiers.received);
		Assert.Equal(new object[] { TownTiersIdentifier.CopperCreek, false }, tier.args);
		Assert.Empty(menu.received);

		// then the warrants (both queued ones together), and only when both are done the promo
		townTiers.Finish(tier);
		Assert.Equal(new[] { MenuViewEventType.Warrants, MenuViewEventType.Warrants }, menu.received.ConvertAll(h => h.type));
		menu.Finish(menu.received[0]);
		Assert.Equal(2, menu.received.Count);
		menu.Finish(menu.received[1]);
		Assert.Equal(MenuViewEventType.Promo, menu.received[2].type);
		menu.Finish(menu.received[2]);
		Assert.False(events.IsCurrentOrUpcomingEvent(MenuViewEventType.Promo));
		Assert.Equal(3, menu.received.Count);

		// a promo shows; another promo and the warrants (which come first by priority) are queued meanwhile:
		// each shows once, one after the other
		events.QueueEvent(MenuViewEventType.Promo);
		events.QueueEvent(MenuViewEventType.Promo);
		events.QueueEvent(MenuViewEventType.Warrants);
		Assert.Equal(4, menu.received.Count);
		menu.Finish(menu.received[3]);
		Assert.Equal(5, menu.received.Count);
		Assert.NotSame(menu.received[3], menu.received[4]);
		menu.Finish(menu.received[4]);
		Assert.Equal(new[] { MenuViewEventType.Promo, MenuViewEventType.Promo, MenuViewEventType.Warrants }, menu.received.GetRange(3, 3).ConvertAll(h => h.type));
	}

	[Fact]
	public void TooLittleGoldForAMatchIsBoughtWithStarsFromThePromptAndTheMatchStarts()
	{
		BootToMenu();
		RestartToMenu(account =>
		{
			account.Set("profile", "gold", 0L, false);
			account.Set("profile", "stars", 1L, false);
		});
		PlayerProfile profile = SingleSceneSingleton<PlayerProfile>.Instance;
		long ante = DataManager.MatchAnteModel.GetMatchAnte(DataManager.TownTiersModel.GetMatchAnteForId(profile.TownTierSelected.value));

		Click("OnPressStartGame");
		Assert.Equal("popup_notenoughgold_title", Popup());
		Click("closeButtonContainer/OnPressNotEnoughCurrency");
		Assert.Null(Popup());

		// the missing gold for a star
		Click("OnPressStartGame");
		Click("purchaseButtonContainer/OnPressNotEnoughCurrency");
		Assert.True(EngineLoop.StepUntil(() => profile.Gold.value == ante, 300));
		Assert.Equal(1 - DataManager.SettingsModel.GetStarsToBuyGoldAmount(ante), profile.Stars.value);
		Assert.Null(Popup());
		Assert.True(EngineLoop.StepUntil(() => SingleSceneSingleton<IngameGUIManager>.Exists, 10000));
	}

	[Fact]
	public void OnThePlayScreenOneChestCountsDownAtATimeAndOpensEarlyOnlyForEnoughStars()
	{
		BootToMenu();
		Program.HandleLine("StrongboxGive");
		Program.HandleLine("StrongboxGive");
		List<StrongboxSlotData> slots = MetaGame.StrongBox.SlotData;
		Assert.True(EngineLoop.StepUntil(() => slots[1].state == SlotState.Idle, 300));

		Click("OnPressChestButton#1");
		Assert.Equal(SlotState.Countdown, slots[0].state);
		Click("OnPressChestButton#2");
		Assert.Equal("popup_strongbox_otheropening_title", Popup());
		Assert.Equal(SlotState.Idle, slots[1].state);
		Click("PopupButton1");

		// opened early, the skip costs more stars than a new player has: the stars offer shows and the chest stays shut
		Click("OnPressChestButton#1");
		Assert.Equal("popup_notenoughstars_title", Popup());
		Click("closeButtonContainer/OnPressNotEnoughCurrency");
		Assert.Null(Popup());
		Assert.Equal(SlotState.Countdown, slots[0].state);

		// once its time is up it opens for free into its rewards
		PlayerProfile profile = SingleSceneSingleton<PlayerProfile>.Instance;
		long gold = profile.Gold.value, stars = profile.Stars.value;
		Wait(DataManager.StrongboxModel.GetSecondsToOpen(StrongboxIdentifier.Wooden));
		Click("OnPressChestButton#1");
		Assert.True(EngineLoop.StepUntil(() => SingleSceneSingleton<RewardManager>.Instance.IsShowingRewards, 300));
		Assert.Equal(SlotState.Empty, slots[0].state);
		Assert.True(profile.Gold.value > gold);
		Assert.Equal(stars, profile.Stars.value);
	}

	[Fact]
	public void TheWarChestShowsItsScoreAndOpensOnlyOnceFull()
	{
		BootToMenu();
		int maxScore;
		DataManager.SettingsModel.TryGetValue(SettingsIdentifier.WarBox_MaxScore, out maxScore);
		RestartToMenu(account => account.Set("warbox_0", "score", maxScore - 1, false));
		WarChestCell cell = UnityEngine.Object.FindObjectOfType<WarChestCell>();
		Assert.Equal(maxScore - 1, cell.GetComponentsInChildren<FENRIREX.TSEffectsGroup>().Count(strike => strike.name == "strikeEffect"));

		// short of the max score the open says that kills are missing; full, the server opens the chest and its
		// cooldown starts
		Click("OnPressOpenWarBox");
		Assert.Equal("popup_warbox_notenoughkills_title", Popup());
		RestartToMenu(account => account.Set("warbox_0", "score", maxScore, false));
		long gold = PlayerProfile.Instance.Gold.value;
		Click("OnPressOpenWarBox");
		Assert.NotEqual("popup_warbox_notenoughkills_title", Popup());
		Assert.True(EngineLoop.StepUntil(() => MetaGame.WarBox.GetCurrentCooldownTimeLeft() > 0, 300));
		Assert.True(PlayerProfile.Instance.Gold.value > gold);
	}

	[Fact]
	public void AWantedPlayerSeesHisStreakAndPosterAndTheMenuEndsTheStreakOnceItExpired()
	{
		BootToMenu();
		long expiration;
		DataManager.SettingsModel.TryGetValue(SettingsIdentifier.WantedPlayerExpiration, out expiration);
		Action<OfflineStubContext, long> wanted = (account, secondsAgo) =>
		{
			account.Set("profile", "wanted_streak", 3, false);
			account.Set("profile", "wanted_bounty", 150, false);
			account.Set("profile", "wanted_timestamp", TimeHelper.now - secondsAgo * 1000L, false);
		};
		RestartToMenu(account => wanted(account, 60));
		Transform indicator = UnityEngine.Object.FindObjectOfType<BattleWantedView>().transform.Find("wantedIndicator");
		Assert.True(indicator.gameObject.activeSelf);
		Assert.Equal("3", indicator.Find("kills").GetComponent<Text>().text);
		Assert.Equal("150", UnityEngine.Object.FindObjectOfType<WantedPosterObject>().transform.Find("rewardText").GetComponent<Text>().text);

		// the menu asks the server whether the streak ran out: past its expiration, it ends
		RestartToMenu(account => wanted(account, expiration + 60));
		Assert.True(EngineLoop.StepUntil(() => !MetaGame.Wanted.WantedStatus.value, 300));
		Assert.False(UnityEngine.Object.FindObjectOfType<BattleWantedView>().transform.Find("wantedIndicator").gameObject.activeSelf);
	}

	[Fact]
	public void ThePickerSelectsAnUnlockedTownTierByHandAndALockedOneNot()
	{
		BootToMenu();
		Func<int> serverTier = () =>
		{
			int tier;
			FoxgloveLoader.Dataset.GetSection("profile").Get("towntier_selected", out tier, 0);
			return tier;
		};
		// the rows run from the highest tier down: the second tier is locked at the first level
		Click("RankedPlayGameModeView/OnPressTownSign");
		Click("OnPressSelectTier#1");
		Assert.Equal((int)TownTiersIdentifier.CopperCreek, serverTier());
		Click("OnPressBackButton");

		Program.HandleLine("TestResolveMatch");
		Assert.True(EngineLoop.StepUntil(() => SingleSceneSingleton<PlayerProfile>.Instance.Level.value == 2, 300));
		// the rank's reveal (a tap skips it); the picker then shows the tier the new rank unlocked and picks it
		Click("OnPressContinue");
		Click("OnPressContinue");
		Click("RankedPlayGameModeView/OnPressTownSign");
		Assert.True(EngineLoop.StepUntil(() => serverTier() == (int)TownTiersIdentifier.IronMesa, 300));
		// the town tiers' on-demand tutorial text, shown once, is tapped away, and the picker closed
		Click("EndStep");
		Click("OnPressBackButton");
		foreach (TownTiersIdentifier tier in new[] { TownTiersIdentifier.CopperCreek, TownTiersIdentifier.IronMesa })
		{
			// a pick closes the picker
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<TownTierSelectViewController>() == null, 300));
			Click("RankedPlayGameModeView/OnPressTownSign");
			Click(tier == TownTiersIdentifier.IronMesa ? "OnPressSelectTier#1" : "OnPressSelectTier#2");
			Assert.True(EngineLoop.StepUntil(() => serverTier() == (int)tier, 300));
		}
	}

	[Fact]
	public void OnTheNextStartAPairInHandIsTradedInForTheCasinosPairOffer()
	{
		BootToMenu();
		Click("CasinoScreenTab/OnPressButton");
		Assert.True(EngineLoop.StepUntil(() => MetaGame.CasinoOffers.GetSecondsUntilCasinoOffersEnd() > 0, 3000));
		// two cards of one value (a card's index is its suit times 13 plus its value)
		RestartToMenu(account => account.Set("profile", "pokercards_part1", 1 | 1 << 13, false));
		PlayerProfile profile = SingleSceneSingleton<PlayerProfile>.Instance;
		long gold = profile.Gold.value;

		Click("CasinoScreenTab/OnPressButton");
		Click("OnPress_Claim");
		PokerHandRewardData pair = DataManager.PokerHandRewardsModel.GetReward(PokerHandRewardsIdentifier.OnePair1);
		Assert.True(EngineLoop.StepUntil(() => profile.Gold.value == gold + pair.value, 300));
		int cards;
		FoxgloveLoader.Dataset.GetSection("profile").Get("pokercards_part1", out cards, -1);
		Assert.Equal(0, cards);
	}

	[Fact]
	public void ThreeCardsOfTheLowestOwnedValueAndTwoOfAnotherMakeAFullHouse()
	{
		BootToMenu();
		// three Twos and two Fives (a card's index is its suit times 13 plus its value)
		RestartToMenu(account => account.Set("profile", "pokercards_part1", 1 | 1 << 13 | 1 << 26 | 1 << 3 | 1 << 16, false));
		List<Card> hand;
		Assert.True(CardDeck.TryGetLowestHand(PokerHandsIdentifier.FullHouse, out hand));
		Assert.Equal(new[] { 0, 13, 26, 3, 16 }, hand.ConvertAll(c => (int)c));
	}

	/// <summary>The title of the popup on screen, once it is there (null when none is).</summary>
	static string Popup()
	{
		EngineLoop.StepUntil(() => false, 30);
		BPPopupView view = UnityEngine.Object.FindObjectOfType<BPPopupView>();
		return view == null ? null : view.transform.Find("Title").GetComponent<Text>().text;
	}
}
