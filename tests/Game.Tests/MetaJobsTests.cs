/*
 * Exercises the meta game's jobs end to end on an offline server. Each test starts a session
 * (StartSession hands back the server's Dataset) or boots to the menu, then calls MetaGame's
 * models or clicks screen buttons. Answers come back in callbacks over later frames, so every
 * request is followed by EngineLoop.StepUntil before anything is asserted. Checks then compare the
 * client's values (Profile, the models) with the server's dataset sections read through
 * ServerValue. Wait lets the seconds of a cooldown or countdown pass, and ResolveMatch feeds
 * matches through MetaGame to move match counts, ranks, quests and the war chest.
 */
using System.Collections.Generic;
using System.Reflection;
using Brameren;
using IdentifierExtensions;
using UnityEngine;
using Xunit;
using static TestSession;

/// <summary>
/// The meta game's jobs that rest on the store, bundle, poker, daily quest, tutorial chapter, game
/// tip, game event, class, gear and war chest sheets, as the program joins them: MetaGame and PlayerProfile over the backend client with the
/// offline server (OfflineStubContext), on the engine's frame loop.
/// </summary>
public class MetaJobsTests
{
	/// <summary>
	/// Looked up on every access rather than kept in a field, so each test reads the PlayerProfile
	/// of its own session.
	/// </summary>
	static PlayerProfile Profile
	{
		get { return SingleSceneSingleton<PlayerProfile>.Instance; }
	}

	/// <summary>
	/// Reads one integer value from a server section; the 0L argument is what comes back when the
	/// key is unset, which is what lets an unclaimed offer's is_claimed or an unspent counter
	/// compare as 0.
	/// </summary>
	static long ServerValue(Dataset dataset, string section, string key)
	{
		long value;
		dataset.GetSection(section).Get(key, out value, 0L);
		return value;
	}

	/// <summary>A match resolved through MetaGame for the leader class, with the given stats.</summary>
	static void ResolveMatch(int position, byte shots, byte moves, byte kills = 0)
	{
		// Only the leader class is listed; its stats go in MatchResolveData, and kills also feed
		// the war chest score.
		MultiplayerCollectionData data = new MultiplayerCollectionData();
		data.selectedClasses = new[] { new ClassData { playerClass = MetaGame.CharacterCards.TeamSelected[0] } };
		data.MatchResolveData = new MatchResolveData { shootCount = shots, moveCount = moves, kills = kills };
		bool? done = null;
		// Position 1 is what the tests pass when they need a win (tutorial box, rank ups);
		// positions 3 and 4 are used where only the match count or its stats matter.
		SingleSceneSingleton<MetaGame>.Instance.ResolveMatch(new GameModeData(), new[] { 1, 2, 3, 4 }, position, 0, data, (ok, rows) => done = ok);
		// Fails the test here when no answer comes within 300 frames, instead of leaving a later
		// balance check to fail without a reason.
		Assert.True(EngineLoop.StepUntil(() => done.HasValue, 300));
		Assert.True(done.Value);
	}

	[Fact]
	public void AStoreItemBoughtWithStarsPaysAndGivesWhatItsTownRowSaysAndAMoneyItemIsNotSoldForCurrency()
	{
		Dataset dataset = StartSession();
		// The first bank record not sold for real money; the test relies on it giving gold and
		// costing stars.
		TownRecord pack = DataManager.TownModel.GetAllRecordsFor(TownRecord.BuyLocation.Bank).Find(r => !r.IsIAP);
		Assert.Equal(RewardCategory.Gold, pack.rewardCategory);
		BPCurrencyType currency;
		long price;
		Assert.True(DataManager.TownModel.TryGetIngameCurrencyToPurchase(pack.identifier, out currency, out price));
		Assert.Equal(BPCurrencyType.Stars, currency);
		long gold = Profile.Gold.value, stars = Profile.Stars.value;
		// A fresh player must be able to afford it, or the purchase below would be refused for
		// balance, not tested.
		Assert.InRange(price, 1, stars);

		bool? bought = null;
		SingleSceneSingleton<MetaGame>.Instance.BuySKU(pack.identifier, (ok, extra) => bought = ok);
		Assert.True(EngineLoop.StepUntil(() => bought.HasValue, 300));
		Assert.True(bought.Value);
		// The record's rewardValue is the gold amount as text, parsed to compare with the new
		// balance.
		Assert.Equal(gold + long.Parse(pack.rewardValue), Profile.Gold.value);
		Assert.Equal(stars - price, Profile.Stars.value);
		// Equals the price because a new session has spent no stars before this purchase.
		Assert.Equal(price, ServerValue(dataset, "stats", "starsSpent"));

		// an item sold for real money is the app store's: the server refuses it for game currency
		TownRecord money = DataManager.TownModel.GetAllRecordsFor(TownRecord.BuyLocation.Bank).Find(r => r.IsIAP);
		// Found by IsIAP; only the server's refusal is checked, and both balances must stay as the
		// first purchase left them.
		bought = null;
		SingleSceneSingleton<MetaGame>.Instance.BuySKU(money.identifier, (ok, extra) => bought = ok);
		Assert.True(EngineLoop.StepUntil(() => bought.HasValue, 300));
		Assert.False(bought.Value);
		Assert.Equal(gold + long.Parse(pack.rewardValue), Profile.Gold.value);
		Assert.Equal(stars - price, Profile.Stars.value);
	}

	[Fact]
	public void TheStarterBundleIsOfferedOnceEnoughMatchesArePlayedAndItsPromoRunsOnTheServersTimer()
	{
		Dataset dataset = StartSession();
		int matchesNeeded;
		float promoSeconds;
		// The setting is read as a count of matches played, as the MatchesPlayed comparison
		// further down shows.
		Assert.True(DataManager.SettingsModel.TryGetValue(SettingsIdentifier.HowdyLevelUnlock, out matchesNeeded));
		DataManager.SettingsModel.TryGetValue(SettingsIdentifier.HowdyPromoCountdownCooldownSeconds, out promoSeconds);
		// Starts at 1, so it plays matchesNeeded - 1 matches and stops one short of the offer.
		for (int i = 1; i < matchesNeeded; i++)
		{
			ResolveMatch(4, 0, 0);
		}
		Assert.False(MetaGame.Bundle.IsStarterBundleAvailable());
		// Identifier 0 stands for no starter bundle active.
		Assert.Equal((BundleIdentifier)0, MetaGame.Bundle.GetActiveStarterBundleIdentifier());

		ResolveMatch(4, 0, 0);
		Assert.Equal(matchesNeeded, Profile.MatchesPlayed);
		Assert.True(MetaGame.Bundle.IsStarterBundleAvailable());
		Assert.Equal(BundleIdentifier.HowdyPromo, MetaGame.Bundle.GetActiveStarterBundleIdentifier());
		// Five seconds of slack cover the time spent stepping frames since the promo started.
		Assert.InRange(MetaGame.Bundle.GetSecondsUntilStarterBundlePromoEnd(), promoSeconds - 5, promoSeconds);
		// Unlocking the offer also queues the Promo menu event for the menu to show.
		Assert.True(Singleton<MenuViewEvents>.Instance.IsCurrentOrUpcomingEvent(MenuViewEventType.Promo));
		TownIdentifier town;
		Assert.True(DataManager.TownModel.TryGetTownIdByBundleId(BundleIdentifier.HowdyPromo, out town));
		Assert.True(DataManager.TownModel.IsIAP(town));

		// when the promo's time is up the plain starter bundle is offered
		Wait(promoSeconds + 1);
		// Past the promo's countdown the active starter bundle falls back to the plain one, and
		// the server keeps the start time it was counted from.
		Assert.Equal(BundleIdentifier.Howdy, MetaGame.Bundle.GetActiveStarterBundleIdentifier());
		Assert.NotEqual(0L, ServerValue(dataset, "profile", "starter_bundle_ts"));
	}

	[Fact]
	public void TheFreePokerboxGivesACardAndRefusesUntilItsCooldownHasPassed()
	{
		StartSession();
		float cooldown;
		DataManager.SettingsModel.TryGetValue(SettingsIdentifier.POKERBOX_FREE_COOLDOWN, out cooldown);
		// A new player owns no poker cards, so the single card after opening is the box's.
		Assert.Empty(CardDeck.GetOwnedCards());

		string cards = null;
		// A failure is mapped to an empty string, so cards != null marks any answer and the reward
		// parse below only sees real JSON when ok.
		Assert.True(MetaGame.PokerCards.TryOpenFreePokerbox((ok, json) => cards = ok ? json : string.Empty));
		Assert.True(EngineLoop.StepUntil(() => cards != null, 300));
		CompleteRewardData reward = CompleteRewardData.CreateFreePokerCardsReward(PokerboxIdentifier.Free, cards);
		SingleRewardData card = Assert.Single(reward.rewards);
		Assert.Equal(SingleRewardData.RewardCategory.PokerCards, card.rewardCategory);
		Assert.Single(CardDeck.GetOwnedCards());
		// The cooldown starts at the open; five seconds allow for frames already stepped.
		Assert.InRange(MetaGame.PokerCards.GetFreeCardCooldownTimeLeftInSeconds(), cooldown - 5, cooldown);

		// on cooldown nothing is sent; once it has passed the box opens again
		Assert.False(MetaGame.PokerCards.TryOpenFreePokerbox((ok, json) => cards = null));
		Wait(cooldown + 1);
		cards = null;
		Assert.True(MetaGame.PokerCards.TryOpenFreePokerbox((ok, json) => cards = ok ? json : string.Empty));
		Assert.True(EngineLoop.StepUntil(() => cards != null, 300));
		Assert.NotEmpty(cards);
	}

	[Fact]
	public void TradingInAHandThatMakesTheOffersPokerHandGivesItsRewardAndOneThatDoesNotIsRefused()
	{
		Dataset dataset = StartSession();
		bool? fresh = null;
		// Fetches or refreshes the casino offers; both hand offers must exist for the two trades
		// below.
		MetaGame.CasinoOffers.CheckOffersInvalidated(ok => fresh = ok);
		Assert.True(EngineLoop.StepUntil(() => fresh.HasValue, 300));
		Assert.True(fresh.Value);
		CasinoOfferData pairOffer = MetaGame.CasinoOffers.CasinoOffersData.Find(o => o.handIndex == (int)PokerHandsIdentifier.OnePair);
		CasinoOfferData twoPairOffer = MetaGame.CasinoOffers.CasinoOffersData.Find(o => o.handIndex == (int)PokerHandsIdentifier.TwoPair);
		Assert.NotNull(pairOffer);
		Assert.NotNull(twoPairOffer);

		// free pokerboxes, a day apart, until the player holds a pair
		float cooldown;
		DataManager.SettingsModel.TryGetValue(SettingsIdentifier.POKERBOX_FREE_COOLDOWN, out cooldown);
		List<Card> pair;
		// Opens one free box per cooldown until the owned cards contain a pair; the 100 cap stops
		// a run that never pairs from looping forever.
		for (int day = 0; !CardDeck.TryGetLowestHand(PokerHandsIdentifier.OnePair, out pair); day++)
		{
			Assert.True(day < 100);
			string opened = null;
			// json ?? string.Empty keeps the null check meaning answered, even when a failed open
			// gives no JSON.
			Assert.True(MetaGame.PokerCards.TryOpenFreePokerbox((ok, json) => opened = json ?? string.Empty));
			Assert.True(EngineLoop.StepUntil(() => opened != null, 300));
			Wait(cooldown + 1);
		}
		// The pair as card indices, the form TryTradeInPokerHand takes; the two masks are the
		// server's owned-card bits kept for comparison.
		int[] hand = pair.ConvertAll(c => (int)c).ToArray();
		long mask1 = ServerValue(dataset, "profile", "pokercards_part1"), mask2 = ServerValue(dataset, "profile", "pokercards_part2");

		// a pair is no two pair: refused, the server keeps the cards and the offer open
		bool? traded = null;
		// The hand is checked against the offer's poker hand, and a pair does not make two pair,
		// so this trade fails.
		MetaGame.CasinoOffers.TryTradeInPokerHand(twoPairOffer, hand, ok => traded = ok);
		Assert.True(EngineLoop.StepUntil(() => traded.HasValue, 300));
		Assert.False(traded.Value);
		Assert.Equal(mask1, ServerValue(dataset, "profile", "pokercards_part1"));
		Assert.Equal(mask2, ServerValue(dataset, "profile", "pokercards_part2"));
		// A missing is_claimed reads as 0 through ServerValue, so this also passes when the
		// offer's section has no such key.
		Assert.Equal(0L, ServerValue(dataset, "casino_offer_" + twoPairOffer.offerIndex, "is_claimed"));

		// the pair for the pair offer: the offer's reward, the cards are spent, the offer is claimed
		PokerHandRewardData reward = DataManager.PokerHandRewardsModel.GetReward((PokerHandRewardsIdentifier)pairOffer.handRewardIndex);
		// The pair offer pays gold, so its value can be checked on both the server's and the
		// client's balance.
		Assert.Equal(PokerHandRewardType.Gold, reward.rewardType);
		long gold = ServerValue(dataset, "profile", "gold");
		traded = null;
		MetaGame.CasinoOffers.TryTradeInPokerHand(pairOffer, hand, ok => traded = ok);
		Assert.True(EngineLoop.StepUntil(() => traded.HasValue, 300));
		Assert.True(traded.Value);
		Assert.Equal(gold + reward.value, ServerValue(dataset, "profile", "gold"));
		Assert.Equal(gold + reward.value, Profile.Gold.value);
		// Both traded cards leave the hand once the trade succeeds.
		Assert.False(MetaGame.PokerCards.IsCardOwned(pair[0]));
		Assert.False(MetaGame.PokerCards.IsCardOwned(pair[1]));
		Assert.Equal(1L, ServerValue(dataset, "casino_offer_" + pairOffer.offerIndex, "is_claimed"));
	}

	[Fact]
	public void DailyQuestsCountAMatchPayTheirRewardWhenViewedAndOneIsReplacedWhileTheOthersKeepTheirProgress()
	{
		Dataset dataset = StartSession();
		List<BPQuest> quests = BPQuestManager.Instance.GetAllQuests();
		int slots;
		// One quest per slot, so the count of quests equals the setting.
		DataManager.SettingsModel.TryGetValue(SettingsIdentifier.BattlePassIntSlotsCount, out slots);
		Assert.Equal(slots, quests.Count);
		// A quest's Identifier is the daily quest enum's integer value written as text.
		BPQuest shoot = quests.Find(q => q.Identifier == ((int)DailyQuestIdentifier.Shoot01).ToString());
		BPQuest play = quests.Find(q => q.Identifier == ((int)DailyQuestIdentifier.Play01).ToString());
		Assert.NotNull(shoot);
		Assert.NotNull(play);
		// -1 marks a quest whose progress has never been viewed.
		Assert.Equal(-1f, play.ViewedProgress);
		Assert.False(BPQuestManager.Instance.GetClueByIndex(0).Completed);

		// a match counts its shots for the shooting quest and itself for the playing quest
		ResolveMatch(3, 4, 0);
		shoot = BPQuestManager.Instance.GetQuestById(shoot.Identifier);
		play = BPQuestManager.Instance.GetQuestById(play.Identifier);
		Assert.Equal(4f, shoot.Progress);
		Assert.True(play.Progress >= play.Target);
		// the finished quest earns the streak's first stamp, today's
		Assert.True(BPQuestManager.Instance.GetClueByIndex(0).Completed);
		Assert.False(BPQuestManager.Instance.GetClueByIndex(1).Completed);
		Assert.Same(BPQuestManager.Instance.GetClueByIndex(0), BPQuestManager.Instance.GetClueOfToday());

		// viewed, the finished quest pays its reward and leaves its slot
		long gold = Profile.Gold.value;
		// Viewing pays each finished quest and removes it; unfinished ones record their progress
		// as viewed.
		MetaGame.DailyQuests.TriggerAllQuestsViewed(false);
		Assert.True(EngineLoop.StepUntil(() => BPQuestManager.Instance.GetQuestById(play.Identifier) == null, 300));
		Assert.Equal(gold + long.Parse(play.RewardValue), Profile.Gold.value);
		Assert.Equal(4f, BPQuestManager.Instance.GetQuestById(shoot.Identifier).ViewedProgress);
		// The server's first stamp section records the viewed progress as 1.
		Assert.Equal(1L, ServerValue(dataset, "queststamp_0", "viewed_progress"));

		// the shooting quest swapped for the replacement takes its slot from the start
		bool? replaced = null;
		Assert.True(MetaGame.DailyQuests.TryReplaceQuest(BPQuestManager.Instance.GetQuestById(shoot.Identifier), ok => replaced = ok));
		Assert.True(EngineLoop.StepUntil(() => replaced.HasValue, 300));
		Assert.True(replaced.Value);
		Assert.Null(BPQuestManager.Instance.GetQuestById(shoot.Identifier));
		// The replacement takes the same slot and starts from zero progress.
		BPQuest next = BPQuestManager.Instance.GetAllQuests().Find(q => q.SlotIndex == shoot.SlotIndex);
		Assert.NotNull(next);
		Assert.Equal(0f, next.Progress);
		Assert.NotNull(DataManager.DailyQuestModel.GetById((DailyQuestIdentifier)int.Parse(next.Identifier)));
		// One slot fewer than at the start: the paid quest left its slot empty, while the replaced
		// one was refilled.
		Assert.Equal(slots - 1, BPQuestManager.Instance.GetAllQuests().Count);
		// one replacement a day
		Assert.False(MetaGame.DailyQuests.TryReplaceQuest(next, ok => { }));
	}

	[Fact]
	public void AWinBeforeTheTutorialIsCompletedEarnsTheTutorialBoxReadyToOpenWithCardsThatPromoteTheWinningClass()
	{
		StartSession();
		PlayerClassIdentifier winner = MetaGame.CharacterCards.TeamSelected[0];
		// Before the match the leader has too few cards to promote.
		Assert.False(MetaGame.CharacterCards.CanPromote(winner));
		ResolveMatch(1, 0, 0);
		StrongBoxFNModel boxes = MetaGame.StrongBox;
		// A win with the tutorial still open puts the tutorial strongbox in slot 0, already Ready,
		// with no countdown.
		Assert.True(EngineLoop.StepUntil(() => boxes.SlotData[0].state == SlotState.Ready, 300));
		Assert.Equal(StrongboxIdentifier.Tutorial, boxes.SlotData[0].strongboxIdentifier);

		bool? opened = null;
		boxes.StrongboxOpen(0, (ok, reward) => opened = ok);
		Assert.True(EngineLoop.StepUntil(() => opened.HasValue, 300));
		Assert.True(opened.Value);
		Assert.True(MetaGame.CharacterCards.CanPromote(winner));

		// the spurs were spent elsewhere: the server refuses the promotion and the spurs and cards taken on the device come back
		ChangeAccount(account => account.Set("profile", "spurs", 0L, false));
		long spurs = Profile.Spurs.value;
		int cards = MetaGame.CharacterCards.GetCardData(winner).GetCardsAvailableForCurrentRarity();
		// Returns true and takes the spurs on the device at once, before the server answers.
		Assert.True(MetaGame.CharacterCards.TryPromote(winner, null, ok => { }));
		Assert.True(Profile.Spurs.value < spurs);
		// Not asserted itself: on a timeout the Equal below reports the balance that failed to
		// return.
		EngineLoop.StepUntil(() => Profile.Spurs.value == spurs, 300);
		Assert.Equal(spurs, Profile.Spurs.value);
		// The card count taken for the promotion is restored along with the spurs.
		Assert.Equal(cards, MetaGame.CharacterCards.GetCardData(winner).GetCardsAvailableForCurrentRarity());
	}

	[Fact]
	public void AnOnDemandTutorialChapterShowsItsTextOnceAndAgainAfterTutorialResetOnDemand()
	{
		BootToMenu();
		// The server section named from the chapter's enum value; it holds the chapter's
		// completion.
		string section = "tutorialod_" + (int)TutorialChaptersIdentifier.ODCasino;
		// The chapter's text is on screen whenever its EndStep button can be pressed.
		System.Func<bool> text = () => Pressable("EndStep");

		// the casino's first visit shows the chapter's text, which holds the menu until it is tapped away
		Program.HandleLine("click CasinoScreenTab/OnPressButton");
		// 600 frames allow for the tab switch and the chapter's text to appear.
		Assert.True(EngineLoop.StepUntil(text, 600));
		Assert.True(TutorialStepMessenger.IsInTutorial);
		Program.HandleLine("click EndStep");
		// The section appears on the server once the text is tapped away, and its completed value
		// is 1.
		Assert.True(EngineLoop.StepUntil(() => FoxgloveLoader.Dataset.GetSection(section) != null, 300));
		Assert.Equal(1L, ServerValue(FoxgloveLoader.Dataset, section, "completed"));
		Assert.False(TutorialStepMessenger.IsInTutorial);
		Assert.False(SwipeController.TutorialBlockSwiping);

		// a later visit shows nothing; after the reset, the next visit shows it again
		Program.HandleLine("click PlayScreenTab/OnPressButton");
		EngineLoop.StepUntil(() => false, 100);
		Program.HandleLine("click CasinoScreenTab/OnPressButton");
		// Waits all 300 frames; the text must not show on a visit after the chapter was completed.
		Assert.False(EngineLoop.StepUntil(text, 300));
		Program.HandleLine("TutorialResetOnDemand");
		Program.HandleLine("click PlayScreenTab/OnPressButton");
		// The reset shows on the server as the chapter's section gone, which lets the next visit
		// show the text again.
		Assert.True(EngineLoop.StepUntil(() => FoxgloveLoader.Dataset.GetSection(section) == null, 300));
		Program.HandleLine("click CasinoScreenTab/OnPressButton");
		Assert.True(EngineLoop.StepUntil(text, 600));
	}

	[Fact]
	public void AGameTipShownIsCompletedAndTheNextOneFollowsTheFixedOrder()
	{
		Dataset dataset = StartSession();
		MetaGame meta = SingleSceneSingleton<MetaGame>.Instance;
		// The first tip offered is the fixed order's first, the one following None.
		GameTipIdentifier first = meta.GetNextGameTip();
		GameTipIdentifier second;
		Assert.True(DataManager.GameTipModel.TryGetNextFixedOrderGameTip(GameTipIdentifier.None, out second) && second == first);
		// second is reused here as the tip following first in the fixed order.
		Assert.True(DataManager.GameTipModel.TryGetNextFixedOrderGameTip(first, out second));

		bool? done = null;
		meta.TryCompleteGameTip(first, ok => done = ok);
		Assert.True(EngineLoop.StepUntil(() => done.HasValue, 300));
		// The server stores the last completed fixed-order tip as its enum value.
		Assert.Equal((long)first, ServerValue(dataset, "profile", "gametip_fixedorder_id"));
		Assert.Equal(first, Profile.LastCompletedFixedGameTip);
		Assert.Equal(second, meta.GetNextGameTip());
	}

	[Fact]
	public void TheWeeksEventComesWithItsFameBoardAndATiersCheckpointRewardIsPaidOnce()
	{
		Dataset dataset = StartSession();
		GameEventFNModel events = MetaGame.GameEvents;
		// The weekly event arrives from the server after start, so it is awaited.
		Assert.True(EngineLoop.StepUntil(() => events.ActiveWeeklyEventData != null, 300));
		// The event's id is turned into the identifier through short.
		GameEventIdentifier ev = (GameEventIdentifier)(short)events.ActiveWeeklyEventData.id;
		Assert.Equal(GameEventType.Weekly, DataManager.GameEventModel.GetEventType(ev));
		Assert.True(events.GetTimeUntilEventStart(events.ActiveWeeklyEventData) <= 0);
		// The event has begun and ends within a week (7 * 86400 seconds) from now.
		Assert.InRange(events.GetTimeUntilEventEnd(events.ActiveWeeklyEventData), 1, 7 * 86400);
		Assert.Equal(ev, Assert.Single(events.GetGameEventsToShow()).id);

		List<FameBoardRecord> tiers = DataManager.FameBoardModel.GetTierListForBoard(DataManager.GameEventModel.GetFameBoardName(ev));
		// The first tier of the event's fame board that carries a checkpoint reward.
		FameBoardRecord checkpoint = tiers.Find(t => t.HasCheckpointReward());
		bool updated = false;
		events.OnPlayerEventDataUpdated += () => updated = true;
		// Gives exactly the tier's fame points, so the player reaches that tier and no further.
		events.DeveloperGiveFameForEvent(ev, checkpoint.famePoints);
		Assert.True(EngineLoop.StepUntil(() => updated && events.GetCurrentFameFromEvent(ev) == checkpoint.famePoints, 300));
		Assert.Equal(1, events.GetUnclaimedRewardsCountFromEvent(ev));
		Assert.Equal(checkpoint.tier, events.CreateBoardDataFromEvent(ev).currentTierLevel);

		// the tier's strongbox opens into its rewards, and the tier counts as claimed
		StrongboxIdentifier box;
		// The checkpoint's bonus value names the strongbox the reward opens into.
		Assert.True(checkpoint.checkpointBonusValue.TryParseIdentifierEnum(out box));
		bool? claimed = null;
		object strongbox = null;
		events.TryClaimCheckpointRewardForEvent(ev, checkpoint.identifier, (ok, json) => { claimed = ok; strongbox = json; });
		Assert.True(EngineLoop.StepUntil(() => claimed.HasValue, 300));
		Assert.True(claimed.Value);
		// The server's JSON for the strongbox is turned into rewards with a multiplier of 1.
		Assert.NotEmpty(CompleteRewardData.CreateRewardFromStrongbox(box, 1f, (string)strongbox).rewards);
		Assert.True(events.HasClaimedCheckpointReward(ev, checkpoint.tier));
		Assert.Equal(0, events.GetUnclaimedRewardsCountFromEvent(ev));
		List<int> serverClaimed = new List<int>();
		// The server lists claimed tiers per event; only this tier should be in it.
		dataset.GetSection("gameevent_" + (int)ev).Get("fame_rewards_claimed", serverClaimed);
		Assert.Equal(new[] { checkpoint.tier }, serverClaimed);

		// a second claim is refused on the device
		claimed = null;
		events.TryClaimCheckpointRewardForEvent(ev, checkpoint.identifier, (ok, json) => claimed = ok);
		EngineLoop.StepUntil(() => false, 10);
		// The device refuses before sending, so within 10 frames the callback is never called.
		Assert.Null(claimed);
	}

	[Fact]
	public void ANewPlayerLeadsWithTheStartingClassBreaksTheJailedOnesOutAndARankFreesItsClassesForTheJail()
	{
		Dataset dataset = StartSession();
		CharacterCardsFNModel cards = MetaGame.CharacterCards;
		// A new player's team holds the starting class alone; the other two places are None.
		Assert.Equal(new[] { PlayerClassIdentifier.Bandit, PlayerClassIdentifier.None, PlayerClassIdentifier.None }, cards.TeamSelected);
		Assert.True(cards.GetCardData(PlayerClassIdentifier.Bandit).isUnlocked);
		// Available but not unlocked: the class is jailed and can be broken out.
		Assert.True(cards.GetCardData(PlayerClassIdentifier.Sniper).isAvailable && !cards.GetCardData(PlayerClassIdentifier.Sniper).isUnlocked);
		Assert.True(cards.GetCardData(PlayerClassIdentifier.Marauder).isAvailable && !cards.GetCardData(PlayerClassIdentifier.Marauder).isUnlocked);
		PlayerClassIdentifier ranked = PlayerClassIdentifier.Outlaw;
		// The rank that makes this class available; it lies above a new player's level.
		int rank = DataManager.UserLevelModel.GetLevelToUnlockClass(ranked);
		Assert.True(rank > Profile.Level.value);
		Assert.False(cards.GetCardData(ranked).isAvailable);

		// below its rank a class stays locked; the jailed ones break out into the team
		bool? freed = null;
		// The request is sent, so this returns true; the server answers false for a class below
		// its rank.
		Assert.True(cards.TryBreakOutOfJail(ranked, ok => freed = ok));
		Assert.True(EngineLoop.StepUntil(() => freed.HasValue, 300));
		Assert.False(freed.Value);
		Assert.Equal(0L, ServerValue(dataset, "character_card_" + (int)ranked, "is_unlocked"));
		Assert.False(cards.GetCardData(ranked).isUnlocked);
		// Each class broken out joins the team; the resulting order is Marauder, Bandit, Sniper.
		BreakOut(PlayerClassIdentifier.Sniper, PlayerClassIdentifier.Marauder);
		Assert.Equal(new[] { PlayerClassIdentifier.Marauder, PlayerClassIdentifier.Bandit, PlayerClassIdentifier.Sniper }, cards.TeamSelected);

		// reaching the rank brings the class to the jail, and it breaks out
		while (Profile.Level.value < rank)
		{
			ResolveMatch(1, 0, 0);
		}
		Assert.True(cards.GetCardData(ranked).isAvailable);
		Assert.False(cards.GetCardData(ranked).isUnlocked);
		BreakOut(ranked);
		Assert.Equal(1L, ServerValue(dataset, "character_card_" + (int)ranked, "is_unlocked"));
	}

	[Fact]
	public void GearBoughtInTheStoreGoesOnAClassAndGearNotBoughtOrNotFittingTheClassIsRefused()
	{
		Dataset dataset = StartSession();
		CharacterCardsFNModel cards = MetaGame.CharacterCards;
		PlayerClassIdentifier leader = cards.TeamSelected[0];
		List<TownRecord> store = DataManager.TownModel.GetAllRecordsFor(TownRecord.BuyLocation.Store).FindAll(r => r.rewardCategory == RewardCategory.Gear);
		// Find on the converted list returns the enum's default when no gear matches, which the
		// None checks below catch.
		GearIdentifier fits = store.ConvertAll(r => r.rewardValue.ParseIdentifierEnum<GearIdentifier>()).Find(g => DataManager.GearModel.IsGearCompatibleWithClass(g, leader));
		GearIdentifier misfit = store.ConvertAll(r => r.rewardValue.ParseIdentifierEnum<GearIdentifier>()).Find(g => !DataManager.GearModel.IsGearCompatibleWithClass(g, leader));
		Assert.NotEqual(GearIdentifier.None, fits);
		Assert.NotEqual(GearIdentifier.None, misfit);
		string section = "character_card_" + (int)leader;

		// not bought yet: the server keeps the empty selection and the client takes it back
		Assert.True(cards.TrySelectGearAtSlot(leader, fits, 0));
		Assert.True(EngineLoop.StepUntil(() => cards.GetCardData(leader).gearSelection.Length == 0, 300));

		long gold = Profile.Gold.value;
		// Buys every gear record in the store, each paid in gold, summing the costs to check the
		// final balance.
		foreach (TownRecord record in store)
		{
			bool? bought = null;
			SingleSceneSingleton<MetaGame>.Instance.BuySKU(record.identifier, (ok, extra) => bought = ok);
			Assert.True(EngineLoop.StepUntil(() => bought.HasValue, 300));
			Assert.True(bought.Value);
			Assert.Equal(BPCurrencyType.Gold, record.ingameCostCurrency);
			gold -= record.ingameCost;
		}
		Assert.Equal(gold, Profile.Gold.value);
		// gear is sold once
		bool? again = null;
		// Buying the same gear again is refused and costs nothing.
		SingleSceneSingleton<MetaGame>.Instance.BuySKU(store[0].identifier, (ok, extra) => again = ok);
		Assert.True(EngineLoop.StepUntil(() => again.HasValue, 300));
		Assert.False(again.Value);
		Assert.Equal(gold, Profile.Gold.value);
		PlayerGearData owned;
		Assert.True(MetaGame.Gears.TryGetGearData(misfit, out owned) && owned.isPurchased);

		List<int> selection = new List<int>();
		Assert.True(cards.TrySelectGearAtSlot(leader, fits, 0));
		// Polls the server's gear list for the leader until it holds one entry, the fitting gear.
		Assert.True(EngineLoop.StepUntil(() => { selection.Clear(); dataset.GetSection(section).Get("gear_selection", selection); return selection.Count == 1; }, 300));
		Assert.Equal((int)fits, selection[0]);

		// the gear the class can't use is refused, the fitting one stays on
		Assert.True(cards.TrySelectGearAtSlot(leader, misfit, 0));
		// The device shows the misfit at once; the server's answer then puts the fitting gear
		// back.
		Assert.Equal(new[] { misfit }, cards.GetCardData(leader).gearSelection);
		Assert.True(EngineLoop.StepUntil(() => cards.GetCardData(leader).gearSelection[0] == fits, 300));
		selection.Clear();
		dataset.GetSection(section).Get("gear_selection", selection);
		Assert.Equal(new[] { (int)fits }, selection);
	}

	[Fact]
	public void TheWarChestFillsWithKillsOpensIntoTheWarStrongboxsRewardsAndCoolsDownBeforeItOpensAgain()
	{
		StartSession();
		WarBoxFNModel war = MetaGame.WarBox;
		int max;
		float cooldown;
		Assert.True(DataManager.SettingsModel.TryGetValue(SettingsIdentifier.WarBox_MaxScore, out max) && max > 1);
		Assert.True(DataManager.SettingsModel.TryGetValue(SettingsIdentifier.WarStrongboxCooldownTime, out cooldown));
		bool? opened = null;
		CompleteRewardData reward = null;
		// Clears opened before each attempt so StepUntil waits for this attempt's answer, not an
		// earlier one.
		System.Action open = () =>
		{
			opened = null;
			war.TryOpenWarBox((ok, r) => { opened = ok; reward = r; });
			Assert.True(EngineLoop.StepUntil(() => opened.HasValue, 300));
		};

		// the match's kills count, short of the full score the chest refuses
		ResolveMatch(1, 0, 0, (byte)(max - 1));
		Assert.Equal(max - 1, war.WarBoxData[0].score);
		open();
		Assert.False(opened.Value);

		// the test points fill it (never past the full score), and it opens into the war strongbox's rewards
		war.TestWarBoxPointGive();
		war.TestWarBoxPointGive();
		Assert.True(EngineLoop.StepUntil(() => war.WarBoxData[0].score == max, 300));
		long gold = Profile.Gold.value;
		open();
		Assert.True(opened.Value);
		// The reward's extra data names the strongbox it came from, the war strongbox.
		Assert.Equal(StrongboxIdentifier.War, ((StrongboxRevealExtraData)reward.extraData).StrongboxIdentifier);
		Assert.NotEmpty(reward.rewards);
		Assert.True(Profile.Gold.value > gold);
		// Opening empties the score and starts the cooldown, checked with five seconds of slack.
		Assert.Equal(0, war.WarBoxData[0].score);
		Assert.InRange(war.GetCurrentCooldownTimeLeft(), cooldown - 5, cooldown);

		// full again, it waits for the cooldown
		ResolveMatch(1, 0, 0, (byte)max);
		Assert.Equal(max, war.WarBoxData[0].score);
		open();
		Assert.False(opened.Value);
		Wait(cooldown + 1);
		open();
		Assert.True(opened.Value);
	}

	[Fact]
	public void TheMenusNewspaperShowsTheNewsletterPageOfTheSettings()
	{
		BootToMenu();
		string url;
		DataManager.SettingsModel.TryGetValue(SettingsIdentifier.NewsletterURL, out url);
		// The setting holds an https address for the newsletter page.
		Assert.StartsWith("https://", url);
		Program.HandleLine("click OnPressNewsPaper");
		// Pressing the newspaper opens a web view on exactly the address from the settings.
		Assert.Equal(url, Object.FindObjectOfType<UniWebView>().Url);
	}
}
