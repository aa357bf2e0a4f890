// Stand-in for the game's backend server: the player's account as an in-process StubContext behind
// Brameren.StubConnection. It keeps the player's sections (stored in PlayerPrefs by the base class),
// seeds a new player from the data sheets' start values and answers each command the client sends
// with success or the error the client handles, changing the sections the client reads. Prices,
// unlocks and rewards come from the data sheets and the request; nothing is a canned reply.
using System;
using System.Collections.Generic;
using System.Globalization;
using Brameren;
using IdentifierExtensions;

public class OfflineStubContext : StubContext
{
	const string PROFILE = "profile";
	const string STATS = "stats";
	const int STRONGBOX_SLOTS = 4;
	const string WARBOX = "warbox_0";

	readonly Dictionary<string, Action> handlers;
	readonly System.Random random = new System.Random();

	// the ante of the match "start match" began, for "resolve match"
	MatchAnteIdentifier? matchAnte;
	TownTiersIdentifier matchTier = TownTiersIdentifier.CopperCreek;
	// the game event of that match, if any, and its fame ante
	GameEventIdentifier matchEvent;
	MatchAnteIdentifier matchFameAnte;
	// the private match this player hosts, if any
	string hostedMatchId;

	/// <summary>The account's id, which the matchmaker (OfflineMatchmakerContext) puts in a match.</summary>
	public string Uid
	{
		get { return uid; }
	}

	public OfflineStubContext()
	{
		handlers = new Dictionary<string, Action>
		{
			{ "gu3new", Sync }, { "gu3sync", Sync }, { "gu3close", Nothing }, { "gu3ip", Nothing }, { "gu3fblogin", Nothing },
			{ "gdpr", Gdpr },
			{ "profile update online timestamp", Nothing },
			{ "profile check disconnected during game", Nothing },
			{ "profile validate nickname", ValidateNick },
			{ "profile set nickname", SetNick },
			{ "profile reset nickchange count", () => Set(PROFILE, "nick_changes_made", 0) },
			{ "profile set language", () => Set(PROFILE, "language_code", ReqStr("languageCode", "default")) },
			{ "profile complete tip", () => Set(PROFILE, "gametip_fixedorder_id", ReqInt("tipIndex", 0)) },
			{ "profile select gamemode", () => Set(PROFILE, "gamemode_selected", ReqInt("gamemode", 0)) },
			{ "profile select class", SelectClass },
			{ "towntier select", SelectTownTier },
			{ "buy gold amount", BuyGold },
			{ "buy sku", BuySku },
			{ "cross promo viewed", () => Set(PROFILE, ReqStr("crosspromoId", "tmh_crosspromo_1"), 1) },
			{ "start match", StartMatch },
			{ "resolve match", ResolveMatch },
			{ "classcards promote", Promote },
			{ "classcards break out of jail", BreakOutOfJail },
			{ "gear update selection", UpdateGearSelection },
			{ "gear seen", GearSeen },
			{ "gear used", GearUsed },
			{ "strongbox give", () => GiveStrongbox((StrongboxIdentifier)ReqInt("chestId", 0), ReqInt("tierId", 0), true) },
			{ "strongbox start countdown", StartCountdown },
			{ "strongbox open", OpenStrongbox },
			{ "strongbox open reward ad", NoAdWatched },
			{ "give reward ad rewards", NoAdWatched },
			{ "warbox open", OpenWarBox },
			{ "warbox point test", () => AddWarBoxScore(1) },
			{ "pokerbox open free", OpenFreePokerbox },
			{ "casino check offers invalidated", CheckCasinoOffers },
			{ "poker trade in hand", TradeInPokerHand },
			{ "claim casino reward ad", () => Send("UNAVAILABLE_HAND", 1) },
			{ "dailyquest renew", RenewDailyQuests },
			{ "dailyquest replace", ReplaceDailyQuest },
			{ "dailyquest viewed", DailyQuestsViewed },
			{ "game event user update", UpdateGameEvents },
			{ "game event select multiplier", () => Set("gameevent_" + ReqInt("eventIndex", 0), "gameeventmultiplier_selected", ReqInt("eventMultiplier", 0)) },
			{ "game event claim reward", ClaimEventReward },
			{ "develop give fame", () => Inc("gameevent_" + ReqInt("eventIndex", 0), "fame", ReqInt("amount", 0)) },
			{ "wanted player check expiration", CheckWantedExpiration },
			{ "get friends", () => Send("friends", new List<string>()) },
			{ "private match lobby host", HostPrivateMatch },
			{ "private match lobby clear", ClearPrivateMatch },
			{ "private match host invite", PrivateMatchInvite },
			{ "private match host cancel invite", PrivateMatchInvite },
			{ "private match client invite accept", () => Send("NO_INVITE", 1) },
			{ "private match client invite decline", Nothing },
			{ "tutorial start chapter", () => Set(PROFILE, "tutorial_chapter", ReqInt("chapterIndex", 0)) },
			{ "tutorial complete chapter", CompleteTutorialChapter },
			{ "tutorial complete on demand", () => Set("tutorialod_" + ReqInt("chapterIndex", 0), "completed", 1) },
			{ "tutorial force completed", () => { Set(PROFILE, "tutorial_completed", 1); Set(PROFILE, "tutorial_chapter", 0); } },
			{ "tutorial reset on demand", ResetOnDemandTutorials },
		};
	}

	/// <summary>
	/// A new player: the profile from the data sheets' start values (currencies, level 1 and the
	/// town tier it unlocks, the first tutorial chapter, the team the client starts with, whose
	/// classes are unlocked), zeroed stats, a section per class (available from its rank on, the
	/// classes of the start tier at once) and per gear, the first daily quests and the unearned
	/// stamps of their streak.
	/// </summary>
	public override void InitData()
	{
		string nick = DataManager.SettingsModel.TryGetRandomBotName();
		TownTiersIdentifier tier = DataManager.UserLevelModel.GetHighestTownTierForLevel(1);
		long ante = DataManager.MatchAnteModel.GetMatchAnte(DataManager.TownTiersModel.GetMatchAnteForId(tier));
		Set(PROFILE, "nick", string.IsNullOrEmpty(nick) ? "Player " + uid : nick, false);
		Set(PROFILE, "nick_changes_made", 0, false);
		Set(PROFILE, "language_code", "default", false);
		Set(PROFILE, "gold", Math.Max(Setting(SettingsIdentifier.CurrencyInitialGold), ante), false);
		Set(PROFILE, "stars", (long)Setting(SettingsIdentifier.CurrencyInitialStars), false);
		Set(PROFILE, "spurs", (long)Setting(SettingsIdentifier.CurrencyInitialSpurs), false);
		Set(PROFILE, "xp", 0, false);
		Set(PROFILE, "level", 1, false);
		Set(PROFILE, "towntier_selected", (int)tier, false);
		Set(PROFILE, "tutorial_completed", 0, false);
		Set(PROFILE, "tutorial_chapter", (int)DataManager.TutorialChaptersModel.GetNextChapter(TutorialChaptersIdentifier.None), false);
		Set(PROFILE, "pokercards_part1", 0, false);
		Set(PROFILE, "pokercards_part2", 0, false);
		foreach (string key in new[] { "sessionsCount", "goldLifetime", "starsLifetime", "spursLifetime", "goldSpent", "starsSpent", "spursSpent", "matchesPlayed" })
		{
			Set(STATS, key, 0, false);
		}

		List<int> team = new List<int>(Array.ConvertAll(new CharacterCardsFNModel(null).TeamSelected, c => (int)c));
		foreach (PlayerClassIdentifier c in DataManager.PlayerClassModel.GetClassList())
		{
			string section = CharacterSection((int)c);
			bool starting = team.Contains((int)c);
			Set(section, "class_index", (int)c, false);
			Set(section, "is_available", starting || DataManager.UserLevelModel.GetLevelToUnlockClass(c) <= 1 ? 1 : 0, false);
			Set(section, "is_unlocked", starting ? 1 : 0, false);
			Set(section, "active_rarity", (int)CardRarityIdentifier.Common, false);
			for (int r = 1; r <= 5; r++)
			{
				Set(section, "card_count_" + r, 0, false);
			}
			Set(section, "gear_selection", new List<int>(), false);
		}
		Set(PROFILE, "class_team_selected", team, false);

		foreach (GearIdentifier g in DataManager.GearModel.GetGearsList())
		{
			string section = "gear_" + (int)g;
			Set(section, "is_unlocked", DataManager.UserLevelModel.GetLevelToUnlockGear(g) <= 1 ? 1 : 0, false);
			Set(section, "is_purchased", 0, false);
			Set(section, "is_seen", 0, false);
			Set(section, "active_cooldown", 0, false);
		}
		Set(PROFILE, "warbox_current_index", 0, false);
		Set(WARBOX, "score", 0, false);
		Set(WARBOX, "available_at_timestamp", 0L, false);
		GiveDailyQuests(true, false);
		for (int i = 0; i < Setting(SettingsIdentifier.BattlePassIntDailyQuestSize); i++)
		{
			Set(StampSection(i), "progress", 0, false);
			Set(StampSection(i), "viewed_progress", 0, false);
			Set(StampSection(i), "achieved_day_ts", 0L, false);
		}
	}

	public override void Execute(string msgId)
	{
		Action handler;
		if (msgId != null && handlers.TryGetValue(msgId, out handler))
		{
			try
			{
				handler();
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.LogException(ex);
				Send(null, "error", "ERR_SERVER");
			}
		}
		else
		{
			Send(null, "error", "ERR_UNKNOWN_COMMAND");
		}
	}

	// SESSION ------------------------------------

	void Nothing()
	{
	}

	/// <summary>
	/// gu3new and gu3sync: the account's id and token and every section, with a full-sync mark.
	/// </summary>
	void Sync()
	{
		Inc(STATS, "sessionsCount", 1);
		SendAllData();
		Send(null, "uid", uid);
		Send(null, "token", "offline-" + uid);
	}

	void Gdpr()
	{
		Set(PROFILE, "optOut", ReqInt("optOut", 0));
		Set(PROFILE, "termsVersion", ReqInt("termsVer", 0));
		Set(PROFILE, "fbVersion", ReqInt("fbVer", 0));
	}

	// PROFILE ------------------------------------

	void ValidateNick()
	{
		if (DataManager.SettingsModel.ValidateUserNameOffline(ReqStr("newNick", string.Empty)))
		{
			Send("valid_nick", 1);
		}
	}

	/// <summary>
	/// A valid nick within the allowed number of changes (MAX_NICK_CHANGES, at least 1).
	/// </summary>
	void SetNick()
	{
		string nick = ReqStr("newNick", string.Empty);
		int changes = GetInt(PROFILE, "nick_changes_made");
		if (changes >= Math.Max(1, Setting(SettingsIdentifier.MAX_NICK_CHANGES)) || !DataManager.SettingsModel.ValidateUserNameOffline(nick))
		{
			return;
		}
		Set(PROFILE, "nick", nick);
		Set(PROFILE, "nick_changes_made", changes + 1);
		Send("new_nick", nick);
	}

	/// <summary>
	/// Puts an available, unlocked class at teamIndex; a class already in the team swaps places
	/// with the one there, otherwise the displaced class moves to an empty place.
	/// </summary>
	void SelectClass()
	{
		int classIndex = ReqInt("classIndex", 0);
		int teamIndex = ReqInt("teamIndex", -1);
		List<int> team = GetIntList(PROFILE, "class_team_selected");
		string section = CharacterSection(classIndex);
		if (!HasSection(section) || GetInt(section, "is_available") != 1 || GetInt(section, "is_unlocked") != 1 || teamIndex < 0 || teamIndex >= team.Count)
		{
			Send("success", 0);
			return;
		}
		int existing = team.IndexOf(classIndex);
		int empty = team.IndexOf((int)PlayerClassIdentifier.None);
		if (existing != -1)
		{
			team[existing] = team[teamIndex];
		}
		else if (empty != -1)
		{
			team[empty] = team[teamIndex];
		}
		team[teamIndex] = classIndex;
		Set(PROFILE, "class_team_selected", team);
		Send("success", 1);
	}

	void SelectTownTier()
	{
		TownTiersIdentifier tier = (TownTiersIdentifier)ReqInt("townTierIdentifier", 0);
		if (GetInt(PROFILE, "level") < DataManager.UserLevelModel.GetLevelToUnlockTownTierId(tier))
		{
			Send("NOT_ENOUGH_LEVEL", 1);
			return;
		}
		Set(PROFILE, "towntier_selected", (int)tier);
	}

	// CURRENCIES -----------------------------------

	static string CurrencyKey(BPCurrencyType currency)
	{
		return currency.ToString().ToLowerInvariant();
	}

	/// <summary>
	/// Takes amount of currency, or answers NOT_ENOUGH_CURRENCY with the type and the shortfall.
	/// </summary>
	bool Pay(BPCurrencyType currency, long amount)
	{
		string key = CurrencyKey(currency);
		long balance = GetLong(PROFILE, key);
		if (balance < amount)
		{
			Send("NOT_ENOUGH_CURRENCY", 1);
			Send("NOT_ENOUGH_CURRENCY_TYPE", currency.ToString());
			Send("NOT_ENOUGH_CURRENCY_AMOUNT", (int)(amount - balance));
			return false;
		}
		Set(PROFILE, key, balance - amount);
		Inc(STATS, key + "Spent", (int)amount);
		return true;
	}

	void Grant(BPCurrencyType currency, long amount)
	{
		string key = CurrencyKey(currency);
		Set(PROFILE, key, GetLong(PROFILE, key) + amount);
		Inc(STATS, key + "Lifetime", (int)amount);
	}

	void BuyGold()
	{
		long amount = ReqInt("amount", 0);
		if (amount > 0 && Pay(BPCurrencyType.Stars, DataManager.SettingsModel.GetStarsToBuyGoldAmount(amount)))
		{
			Grant(BPCurrencyType.Gold, amount);
		}
	}

	/// <summary>
	/// A store item priced in game currency. Items sold for money go through the app store, which
	/// is not here: they answer PURCHASE_FAILED. Gear is sold once it is unlocked, and only once.
	/// </summary>
	void BuySku()
	{
		TownIdentifier sku = (TownIdentifier)ReqInt("sku", 0);
		TownRecord record = DataManager.TownModel.GetRecord(sku);
		if (record == null || !record.isActive)
		{
			Send(record == null ? "INVALID_SKU" : "UNAVAILABLE", 1);
			return;
		}
		GearIdentifier gear;
		if (record.rewardCategory == RewardCategory.Gear && (!record.rewardValue.TryParseIdentifierEnum(out gear)
			|| GetInt("gear_" + (int)gear, "is_unlocked") != 1 || GetInt("gear_" + (int)gear, "is_purchased") == 1))
		{
			Send("UNAVAILABLE", 1);
			return;
		}
		BPCurrencyType currency;
		long price;
		if (!DataManager.TownModel.TryGetIngameCurrencyToPurchase(sku, out currency, out price))
		{
			Send("PURCHASE_FAILED", 1);
			return;
		}
		if (!Pay(currency, price))
		{
			return;
		}
		int value;
		int.TryParse(record.rewardValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		switch (record.rewardCategory)
		{
			case RewardCategory.Gold: Grant(BPCurrencyType.Gold, value); break;
			case RewardCategory.Stars: Grant(BPCurrencyType.Stars, value); break;
			case RewardCategory.Gear:
				record.rewardValue.TryParseIdentifierEnum(out gear);
				Set("gear_" + (int)gear, "is_purchased", 1);
				break;
			case RewardCategory.Strongbox:
				// the value picks one of the store strongboxes for the player's rank, as the store lists it
				StrongboxRewardsIdentifier[] boxes = DataManager.SettingsModel.GetStoreStrongboxRewardsForRank(GetInt(PROFILE, "level"));
				if (boxes.Length > 0)
				{
					StrongboxIdentifier box = DataManager.StrongboxRewardsModel.GetStrongboxIdentifierFromId(boxes[Math.Min(Math.Max(value, 0), boxes.Length - 1)]);
					Send("RANDOMREWARDS", RewardsJson(StrongboxRewards(box, GetInt(PROFILE, "towntier_selected"))));
				}
				break;
			case RewardCategory.Pokerbox:
				Send("RANDOMREWARDS", RewardsJson(PokerCards(value)));
				break;
		}
	}

	// MATCHES ------------------------------------

	/// <summary>
	/// Takes the match ante in gold (a custom match costs the private match price). A game event
	/// match also keeps the fame ante of its multiplier, for the fame it pays.
	/// </summary>
	void StartMatch()
	{
		matchTier = (TownTiersIdentifier)ReqInt("townTierId", 0);
		matchEvent = (GameEventIdentifier)ReqInt("gameEventId", 0);
		MatchAnteIdentifier[] fameAntes = DataManager.GameEventModel.GetFameAntes(matchEvent);
		int multiplier = ReqInt("gameEventMultiplierIndex", 0);
		matchFameAnte = multiplier >= 0 && multiplier < fameAntes.Length ? fameAntes[multiplier] : MatchAnteIdentifier.None;
		MatchAnteIdentifier requested = (MatchAnteIdentifier)ReqInt("matchAnteIdentifier", 0);
		long ante = ReqInt("isCustomMatch", 0) == 1 ? Setting(SettingsIdentifier.PRIVATE_MATCH_COST) : DataManager.MatchAnteModel.GetMatchAnte(requested);
		if (GetLong(PROFILE, "gold") < ante)
		{
			Send("errCode", "NOT_ENOUGH_GOLD");
			return;
		}
		Pay(BPCurrencyType.Gold, ante);
		matchAnte = requested;
	}

	/// <summary>
	/// Pays out the started match: the ante's payout for the end position plus the bounty, holdup
	/// and swindle gold the match reports; XP from the EarningsXP settings with the level that
	/// follows from it, or in a game event match instead the fame ante's payout for the end
	/// position as the event's fame; a strongbox for the positions StrongboxEarnedOnPosition lists
	/// (until the tutorial is completed, the Tutorial box), whose class cards are for the class the
	/// player won it with.
	/// </summary>
	void ResolveMatch()
	{
		int[] positions = Ints(ReqStr("allEndPositionsString", string.Empty));
		int position = ReqInt("playerEndPosition", 0);
		long gold = matchAnte.HasValue ? DataManager.MatchAnteModel.GetMatchRewardForPosition(matchAnte.Value, positions, position) : 0;
		gold += ReqInt("wantedBountyEarned", 0) + ReqInt("holdupGold", 0) + ReqInt("swindleGold", 0);
		if (gold > 0)
		{
			Grant(BPCurrencyType.Gold, gold);
		}
		int kills = ReqInt("kills", 0);
		AddWarBoxScore(kills);
		int[] placements = Ints(SettingText(SettingsIdentifier.EarningsXPPlacements));
		int xp = (position >= 1 && position <= placements.Length ? placements[position - 1] : 0)
			+ kills * Setting(SettingsIdentifier.EarningsXPPerKill)
			- (kills == 0 ? Setting(SettingsIdentifier.EarningsXPNoKillsPenalty) : 0)
			+ ReqInt("revenge", 0) * Setting(SettingsIdentifier.EarningsXPPerRevenge)
			+ ReqInt("distinctions", 0) * Setting(SettingsIdentifier.EarningsXPPerDistinction)
			- ReqInt("deaths", 0) * Setting(SettingsIdentifier.EarningsXPPerDeathPenalty);
		if (matchAnte.HasValue && matchFameAnte != MatchAnteIdentifier.None)
		{
			Inc("gameevent_" + (int)matchEvent, "fame", DataManager.MatchAnteModel.GetMatchRewardForPosition(matchFameAnte, positions, position));
		}
		else
		{
			AddXP(Math.Max(0, xp));
		}
		Inc(STATS, "matchesPlayed", 1);
		CountDailyQuests(position);
		// the starter bundle's offer (and its promo timer) starts once the player has played enough
		if (GetLong(PROFILE, "starter_bundle_ts") == 0 && GetInt(STATS, "matchesPlayed") >= Setting(SettingsIdentifier.HowdyLevelUnlock))
		{
			Set(PROFILE, "starter_bundle_ts", TimeHelper.now);
		}
		Set(PROFILE, "wanted_streak", ReqInt("killStreak", 0));
		Set(PROFILE, "wanted_bounty", ReqInt("wantedBounty", 0));
		Set(PROFILE, "wanted_timestamp", TimeHelper.now);
		if (Array.IndexOf(Ints(SettingText(SettingsIdentifier.StrongboxEarnedOnPosition)), position) != -1)
		{
			StrongboxRewardsIdentifier[] boxes = DataManager.SettingsModel.GetStoreStrongboxRewardsForRank(GetInt(PROFILE, "level"));
			if (boxes != null && boxes.Length > 0)
			{
				StrongboxIdentifier box = GetInt(PROFILE, "tutorial_completed") == 1 ? DataManager.StrongboxRewardsModel.GetStrongboxIdentifierFromId(boxes[random.Next(boxes.Length)]) : StrongboxIdentifier.Tutorial;
				if (GiveStrongbox(box, (int)matchTier, false, ReqInt("classIdentifier", 0)))
				{
					Send("chest_index", (int)box);
				}
			}
		}
		matchAnte = null;
	}

	/// <summary>
	/// Adds XP and raises the level to the highest USER LEVEL row whose total XP it reaches;
	/// classes of the tiers unlocked on the way become available (jailed) and their gear unlocked.
	/// </summary>
	void AddXP(int amount)
	{
		int xp = GetInt(PROFILE, "xp") + amount;
		Set(PROFILE, "xp", xp);
		int level = GetInt(PROFILE, "level");
		foreach (KeyValuePair<int, int> row in LevelXP())
		{
			if (xp >= row.Value && row.Key > level)
			{
				level = row.Key;
			}
		}
		if (level == GetInt(PROFILE, "level"))
		{
			return;
		}
		Set(PROFILE, "level", level);
		foreach (PlayerClassIdentifier c in DataManager.PlayerClassModel.GetClassList())
		{
			if (DataManager.UserLevelModel.GetLevelToUnlockClass(c) <= level && GetInt(CharacterSection((int)c), "is_available") != 1)
			{
				Set(CharacterSection((int)c), "is_available", 1);
			}
		}
		foreach (GearIdentifier g in DataManager.GearModel.GetGearsList())
		{
			if (DataManager.UserLevelModel.GetLevelToUnlockGear(g) <= level)
			{
				Set("gear_" + (int)g, "is_unlocked", 1);
			}
		}
	}

	static Dictionary<int, int> levelXP;

	/// <summary>
	/// Total XP per level, from the USER LEVEL sheet (read once).
	/// </summary>
	static Dictionary<int, int> LevelXP()
	{
		if (levelXP == null)
		{
			levelXP = new Dictionary<int, int>();
			CSVReader csv = CSVReader.LoadFromFile(DataManager.DATA_SHEET_FOLDER + DataSheetType.UserLevel.GetIdentifier());
			while (csv.columns != null && csv.NextLine())
			{
				int level, xp;
				if (csv.Get("identifier", out level) && csv.Get("totalxpreq", out xp))
				{
					levelXP[level] = xp;
				}
			}
		}
		return levelXP;
	}

	// CLASS CARDS AND GEAR ---------------------------

	internal static string CharacterSection(int classIndex)
	{
		return "character_card_" + classIndex;
	}

	/// <summary>
	/// Raises the class to the next rarity for the CARD RARITY sheet's cards and spurs.
	/// </summary>
	void Promote()
	{
		string section = CharacterSection(ReqInt("playerClassIdentifier", 0));
		if (!HasSection(section))
		{
			Send(null, "error", "ERR_UNKNOWN_CLASS");
			return;
		}
		CardRarityIdentifier rarity = (CardRarityIdentifier)GetInt(section, "active_rarity");
		string cards = "card_count_" + (int)rarity;
		int needed = DataManager.CardRarityModel.GetCardsRequiredForPromote(rarity);
		if (!DataManager.CardRarityModel.CanPromoteFromRarity(rarity))
		{
			Send("MAX_RARITY", 1);
		}
		else if (GetInt(section, cards) < needed)
		{
			Send("NOT_ENOUGH_CARDS", 1);
		}
		else if (Pay(BPCurrencyType.Spurs, DataManager.CardRarityModel.GetPromoteCost(rarity)))
		{
			Set(section, cards, GetInt(section, cards) - needed);
			Set(section, "active_rarity", (int)rarity + 1);
		}
	}

	void BreakOutOfJail()
	{
		string section = CharacterSection(ReqInt("playerClassIdentifier", 0));
		if (!HasSection(section) || GetInt(section, "is_available") != 1)
		{
			Send("NOT_AVAILABLE", 1);
		}
		else if (GetInt(section, "is_unlocked") == 1)
		{
			Send("ALREADY_UNLOCKED", 1);
		}
		else
		{
			Set(section, "is_unlocked", 1);
		}
	}

	/// <summary>
	/// The gear the client chose for a class. Refused (ERR_GEAR_SELECTION, and the stored selection
	/// goes back to the client) for a class not available and unlocked, gear not bought or that
	/// doesn't fit the class (GEAR noncompatibleclasses), or more gear than the slots of the class's
	/// rarity (CLASS UPGRADE).
	/// </summary>
	void UpdateGearSelection()
	{
		PlayerClassIdentifier playerClass = (PlayerClassIdentifier)ReqInt("playerClassIdentifier", 0);
		string section = CharacterSection((int)playerClass);
		List<int> selection = ReqIntList("newGearSelection");
		if (!HasSection(section))
		{
			Send(null, "error", "ERR_UNKNOWN_CLASS");
			return;
		}
		int size = 0;
		bool fits = GetInt(section, "is_available") == 1 && GetInt(section, "is_unlocked") == 1;
		foreach (int g in selection)
		{
			size += DataManager.GearModel.GetGearSize((GearIdentifier)g);
			fits &= GetInt("gear_" + g, "is_purchased") == 1 && DataManager.GearModel.IsGearCompatibleWithClass((GearIdentifier)g, playerClass);
		}
		if (!fits || size > DataManager.ClassUpgradeModel.GetGearSlots(playerClass, (CardRarityIdentifier)GetInt(section, "active_rarity")))
		{
			Send(null, "error", "ERR_GEAR_SELECTION");
			selection = GetIntList(section, "gear_selection");
		}
		Set(section, "gear_selection", selection);
	}

	/// <summary>
	/// Every unlocked gear counts as seen.
	/// </summary>
	void GearSeen()
	{
		foreach (GearIdentifier g in DataManager.GearModel.GetGearsList())
		{
			string section = "gear_" + (int)g;
			if (GetInt(section, "is_unlocked") == 1 && GetInt(section, "is_seen") != 1)
			{
				Set(section, "is_seen", 1);
			}
		}
	}

	void GearUsed()
	{
		GearIdentifier gear = (GearIdentifier)ReqInt("gearIndex", 0);
		Set("gear_" + (int)gear, "active_cooldown", DataManager.GearModel.GetCooldownForId(gear));
	}

	// STRONGBOXES -------------------------------------

	static string StrongboxSection(int slot)
	{
		return "strongbox_" + slot;
	}

	/// <summary>
	/// Puts the box into the first free slot (ready to open when its STRONGBOX row has no
	/// countdown, with the class its cards are for if it has one); with every slot taken it
	/// answers CHEST_SLOTS_FULL when asked to.
	/// </summary>
	bool GiveStrongbox(StrongboxIdentifier box, int tier, bool reportFull, int classIndex = 0)
	{
		for (int slot = 0; slot < STRONGBOX_SLOTS; slot++)
		{
			string section = StrongboxSection(slot);
			if (HasSection(section))
			{
				continue;
			}
			Set(section, "chest_index", (int)box);
			Set(section, "tier_index", tier);
			Set(section, "status", (int)(DataManager.StrongboxModel.GetSecondsToOpen(box) == 0 ? SlotState.Ready : SlotState.Idle));
			Set(section, "countdown_started_timestamp", 0L);
			Set(section, "wanted_multiplier", "1");
			if (classIndex != 0)
			{
				Set(section, "class_index", classIndex);
			}
			return true;
		}
		if (reportFull)
		{
			Send("CHEST_SLOTS_FULL", 1);
		}
		return false;
	}

	void StartCountdown()
	{
		int slot = ReqInt("slotIndex", -1);
		string section = StrongboxSection(slot);
		if (!HasSection(section))
		{
			Send("NO_CHEST", 1);
			return;
		}
		if (GetInt(section, "status") != (int)SlotState.Idle)
		{
			Send("INVALID_CHEST_STATUS", 1);
			return;
		}
		for (int other = 0; other < STRONGBOX_SLOTS; other++)
		{
			if (HasSection(StrongboxSection(other)) && GetInt(StrongboxSection(other), "status") == (int)SlotState.Countdown)
			{
				Send("OTHER_CHEST_ALREADY_OPENING", 1);
				return;
			}
		}
		Set(section, "status", (int)SlotState.Countdown);
		Set(section, "countdown_started_timestamp", TimeHelper.now);
	}

	/// <summary>
	/// Opens a box whose countdown (STRONGBOX sheet) has run out for free; one still counting down
	/// costs what the client shows: the minutes left times StrongboxCountdownSpeedMultiplier (0.5
	/// without the row) in stars, rounded up. A box whose countdown never started is not opened.
	/// The rewards go to the player and the slot empties.
	/// </summary>
	void OpenStrongbox()
	{
		string section = StrongboxSection(ReqInt("slotIndex", -1));
		if (!HasSection(section))
		{
			Send("NO_CHEST", 1);
			return;
		}
		StrongboxIdentifier box = (StrongboxIdentifier)GetInt(section, "chest_index");
		int status = GetInt(section, "status");
		long ready = GetLong(section, "countdown_started_timestamp") + DataManager.StrongboxModel.GetSecondsToOpen(box) * 1000L;
		if (status != (int)SlotState.Countdown && status != (int)SlotState.Ready)
		{
			Send("INVALID_CHEST_STATUS", 1);
			return;
		}
		float multiplier;
		if (!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.StrongboxCountdownSpeedMultiplier, out multiplier))
		{
			multiplier = 0.5f;
		}
		long cost = status == (int)SlotState.Ready ? 0 : (long)Math.Ceiling((ready - TimeHelper.now) / 1000f / 60 * multiplier);
		if (cost > 0 && !Pay(BPCurrencyType.Stars, cost))
		{
			return;
		}
		Send("CHEST_REWARDS", RewardsJson(StrongboxRewards(box, GetInt(section, "tier_index"), GetInt(section, "class_index"))));
		Send("strongboxIdentifier", (int)box);
		Send("wantedMultiplier", GetStr(section, "wanted_multiplier"));
		DeleteSection(section);
	}

	/// <summary>
	/// Kills count for the war box, up to WarBox_MaxScore.
	/// </summary>
	void AddWarBoxScore(int kills)
	{
		Set(WARBOX, "score", Math.Min(Setting(SettingsIdentifier.WarBox_MaxScore), GetInt(WARBOX, "score") + kills));
	}

	/// <summary>
	/// Opens the war box once its score is full and its cooldown is over: the rewards of the War
	/// strongbox for the player's town tier; the score starts again and the cooldown (War Strongbox
	/// Cooldown Time seconds) runs.
	/// </summary>
	void OpenWarBox()
	{
		if (GetInt(WARBOX, "score") < Setting(SettingsIdentifier.WarBox_MaxScore) || TimeHelper.now < GetLong(WARBOX, "available_at_timestamp"))
		{
			Send(null, "error", "ERR_WARBOX_NOT_READY");
			return;
		}
		Send("CHEST_REWARDS", RewardsJson(StrongboxRewards(StrongboxIdentifier.War, GetInt(PROFILE, "towntier_selected"))));
		Send("strongboxIdentifier", (int)StrongboxIdentifier.War);
		Send("wantedMultiplier", 1);
		Set(WARBOX, "score", 0);
		Set(WARBOX, "available_at_timestamp", TimeHelper.now + Setting(SettingsIdentifier.WarStrongboxCooldownTime) * 1000L);
	}

	/// <summary>
	/// Ads are never available here, so no ad was watched.
	/// </summary>
	void NoAdWatched()
	{
		Send("ERROR", "NO_AD_WATCHED");
	}

	/// <summary>
	/// Grants the guaranteed rewards of the box's STRONGBOX REWARDS row (the one for the tier
	/// where there is one), each a random amount in its range; cards go to the class given, else
	/// to a random unlocked class.
	/// </summary>
	List<Dictionary<string, object>> StrongboxRewards(StrongboxIdentifier box, int tier, int classIndex = 0)
	{
		List<Dictionary<string, object>> rewards = new List<Dictionary<string, object>>();
		StrongboxRewardsIdentifier row = default(StrongboxRewardsIdentifier);
		bool found = false;
		foreach (StrongboxRewardsIdentifier id in Enum.GetValues(typeof(StrongboxRewardsIdentifier)))
		{
			if (DataManager.StrongboxRewardsModel.GetStrongboxIdentifierFromId(id) == box && (!found || id.GetIdentifier().EndsWith("-" + tier)))
			{
				row = id;
				found = true;
			}
		}
		if (!found)
		{
			return rewards;
		}
		List<int> classes = new List<int>();
		foreach (PlayerClassIdentifier c in DataManager.PlayerClassModel.GetClassList())
		{
			if (GetInt(CharacterSection((int)c), "is_unlocked") == 1)
			{
				classes.Add((int)c);
			}
		}
		if (classIndex != 0)
		{
			classes = new List<int> { classIndex };
		}
		foreach (StrongboxRewardsModel.GuarenteedRewardObject drop in DataManager.StrongboxRewardsModel.GetGuarenteedRewards(row, false))
		{
			int amount = random.Next(drop.min, Math.Max(drop.min, drop.max) + 1);
			Dictionary<string, object> reward = new Dictionary<string, object> { { "rarity", drop.type.ToString().ToUpperInvariant() }, { "identifier", 0 }, { "amount", amount } };
			switch (drop.type)
			{
				case StrongboxRewardsModel.GuarenteedRewardType.Gold: Grant(BPCurrencyType.Gold, amount); break;
				case StrongboxRewardsModel.GuarenteedRewardType.Stars: Grant(BPCurrencyType.Stars, amount); break;
				case StrongboxRewardsModel.GuarenteedRewardType.Spurs: Grant(BPCurrencyType.Spurs, amount); break;
				default:
					CardRarityIdentifier rarity;
					if (classes.Count == 0 || !Enum.TryParse(drop.type.ToString(), out rarity))
					{
						continue;
					}
					int c = classes[random.Next(classes.Count)];
					string key = "card_count_" + (int)rarity;
					int before = GetInt(CharacterSection(c), key);
					Set(CharacterSection(c), key, before + amount);
					reward["identifier"] = c;
					reward["cardsOfRarityBefore"] = before;
					reward["cardsOfRarityAfter"] = before + amount;
					break;
			}
			rewards.Add(reward);
		}
		return rewards;
	}

	static string RewardsJson(List<Dictionary<string, object>> rewards)
	{
		Json json = new Json().BeginObject().Name("ServerRewards").BeginArray();
		foreach (Dictionary<string, object> reward in rewards)
		{
			json.BeginObject();
			foreach (KeyValuePair<string, object> kv in reward)
			{
				if (kv.Value is string) json.Name(kv.Key).Value((string)kv.Value);
				else json.Name(kv.Key).Value((int)kv.Value);
			}
			json.EndObject();
		}
		return json.EndArray().EndObject().ToString();
	}

	// POKER CARDS --------------------------------------

	/// <summary>
	/// Gives count random poker cards of the 52 (two bit masks in the profile); a card already
	/// owned turns into DuplicatePokerCardToGold gold.
	/// </summary>
	List<Dictionary<string, object>> PokerCards(int count)
	{
		List<Dictionary<string, object>> rewards = new List<Dictionary<string, object>>();
		for (int i = 0; i < count; i++)
		{
			int card = random.Next(52);
			string key = card < 32 ? "pokercards_part1" : "pokercards_part2";
			int bit = 1 << (card % 32);
			int mask = GetInt(PROFILE, key);
			Dictionary<string, object> reward = new Dictionary<string, object> { { "rarity", "POKER" }, { "identifier", card }, { "amount", 1 } };
			if ((mask & bit) != 0)
			{
				int gold = Setting(SettingsIdentifier.DuplicatePokerCardToGold);
				Grant(BPCurrencyType.Gold, gold);
				reward["turnedToGoldAmount"] = gold;
			}
			else
			{
				Set(PROFILE, key, mask | bit);
			}
			rewards.Add(reward);
		}
		return rewards;
	}

	/// <summary>
	/// One free poker card per POKERBOX_FREE_COOLDOWN seconds.
	/// </summary>
	void OpenFreePokerbox()
	{
		long last = GetLong(PROFILE, "freecards_timestamp");
		if (last > 0 && TimeHelper.now < last + Setting(SettingsIdentifier.POKERBOX_FREE_COOLDOWN) * 1000L)
		{
			Send("ON_COOLDOWN", 1);
			return;
		}
		Set(PROFILE, "freecards_timestamp", TimeHelper.now);
		Send("BOX_REWARDS", RewardsJson(PokerCards(1)));
	}

	static string OfferSection(int offer)
	{
		return "casino_offer_" + offer;
	}

	bool OwnsCard(int card)
	{
		return (GetInt(PROFILE, card < 32 ? "pokercards_part1" : "pokercards_part2") & (1 << (card % 32))) != 0;
	}

	/// <summary>
	/// The casino's offers run out at the next midnight (UTC) after they were made. New ones: one
	/// per POKER HANDS row within the player's rank, each with one of the hand's POKER HAND REWARDS
	/// rows at random; cards go to a random unlocked class (reward_detail_index).
	/// </summary>
	void CheckCasinoOffers()
	{
		if (GetLong(PROFILE, "casino_offers_timestamp") / DAY_MS >= TimeHelper.now / DAY_MS)
		{
			return;
		}
		List<int> classes = new List<int>();
		foreach (PlayerClassIdentifier c in DataManager.PlayerClassModel.GetClassList())
		{
			if (GetInt(CharacterSection((int)c), "is_unlocked") == 1)
			{
				classes.Add((int)c);
			}
		}
		int offer = 0;
		foreach (PokerHandsIdentifier hand in Enum.GetValues(typeof(PokerHandsIdentifier)))
		{
			List<PokerHandRewardsIdentifier> rewards = new List<PokerHandRewardsIdentifier>();
			foreach (PokerHandRewardsIdentifier reward in Enum.GetValues(typeof(PokerHandRewardsIdentifier)))
			{
				if (DataManager.PokerHandRewardsModel.GetHandIdentifier(reward) == hand)
				{
					rewards.Add(reward);
				}
			}
			if (rewards.Count == 0 || DataManager.PokerHandsModel.GetRank(hand) > GetInt(PROFILE, "level"))
			{
				continue;
			}
			PokerHandRewardsIdentifier picked = rewards[random.Next(rewards.Count)];
			bool cards = DataManager.PokerHandRewardsModel.IsClassReward(picked) && classes.Count > 0;
			Set(OfferSection(offer), "offer_index", offer);
			Set(OfferSection(offer), "hand_index", (int)hand);
			Set(OfferSection(offer), "hand_reward_index", (int)picked);
			Set(OfferSection(offer), "reward_detail_index", cards ? classes[random.Next(classes.Count)] : 0);
			Set(OfferSection(offer), "is_claimed", 0);
			Set(OfferSection(offer), "ad_reward", 0);
			offer++;
		}
		Set(PROFILE, "casino_offers_timestamp", TimeHelper.now);
		Send("NEW_OFFERS", 1);
	}

	/// <summary>
	/// Trades owned, distinct poker cards that make the offer's POKER HANDS hand for the offer's
	/// POKER HAND REWARDS reward: gold, class cards of a rarity, or a gear. The cards are spent and
	/// the offer is claimed.
	/// </summary>
	void TradeInPokerHand()
	{
		string section = OfferSection(ReqInt("offerIndex", -1));
		if (!HasSection(section) || GetInt(section, "is_claimed") == 1)
		{
			Send("UNAVAILABLE_HAND", 1);
			return;
		}
		PokerHandRewardsIdentifier rewardId = (PokerHandRewardsIdentifier)GetInt(section, "hand_reward_index");
		PokerHandsIdentifier hand = DataManager.PokerHandRewardsModel.GetHandIdentifier(rewardId);
		if (DataManager.PokerHandsModel.GetRank(hand) > GetInt(PROFILE, "level"))
		{
			Send("NOT_UNLOCKED_HAND", 1);
			return;
		}
		CasinoOffersFNModel.CardsContainer container = UnityEngine.JsonUtility.FromJson<CasinoOffersFNModel.CardsContainer>(ReqStr("cardsContainer", "{}"));
		int[] cards = container.cards ?? new int[0];
		List<Card> hold = new List<Card>();
		foreach (int card in cards)
		{
			if (card < 0 || card >= 52 || !OwnsCard(card) || hold.Exists(c => (int)c == card))
			{
				Send("INVALID_CARDS", 1);
				return;
			}
			hold.Add(card);
		}
		if (!CardDeck.IsHandType(hand, hold))
		{
			Send("INVALID_HAND", 1);
			return;
		}
		foreach (int card in cards)
		{
			string key = card < 32 ? "pokercards_part1" : "pokercards_part2";
			Set(PROFILE, key, GetInt(PROFILE, key) & ~(1 << (card % 32)));
		}
		Set(section, "is_claimed", 1);
		PokerHandRewardData reward = DataManager.PokerHandRewardsModel.GetReward(rewardId);
		switch (reward.rewardType.GetCroppedType())
		{
			case CroppedPokerHandRewardType.Gold:
				Grant(BPCurrencyType.Gold, reward.value);
				break;
			case CroppedPokerHandRewardType.Gear:
				Set("gear_" + reward.value, "is_purchased", 1);
				Set("gear_" + reward.value, "is_unlocked", 1);
				break;
			default:
				string cardSection = CharacterSection(GetInt(section, "reward_detail_index"));
				string cardKey = "card_count_" + (int)reward.rewardType.ToCardRarity();
				Set(cardSection, cardKey, GetInt(cardSection, cardKey) + reward.value);
				break;
		}
	}

	// LIVE OPS --------------------------------------------

	const long DAY_MS = 86400000L;

	static string QuestSection(int quest)
	{
		return "dailyquest_" + quest;
	}

	static string StampSection(int index)
	{
		return "queststamp_" + index;
	}

	/// <summary>
	/// A finished quest earns the next stamp of the streak, one a day (UTC): its progress becomes 1
	/// and the day it was earned is kept.
	/// </summary>
	void EarnQuestStamp()
	{
		for (int i = 0; HasSection(StampSection(i)); i++)
		{
			if (GetLong(StampSection(i), "achieved_day_ts") / DAY_MS == TimeHelper.now / DAY_MS)
			{
				return;
			}
			if (GetInt(StampSection(i), "progress") < 1)
			{
				Set(StampSection(i), "progress", 1);
				Set(StampSection(i), "achieved_day_ts", TimeHelper.now);
				return;
			}
		}
	}

	/// <summary>
	/// The available DAILY QUEST rows within the player's rank that the player has not got now.
	/// </summary>
	List<int> QuestCandidates()
	{
		List<int> quests = new List<int>();
		foreach (DailyQuestIdentifier q in Enum.GetValues(typeof(DailyQuestIdentifier)))
		{
			DailyQuestRecord record = DataManager.DailyQuestModel.GetById(q);
			if (record != null && record.available && record.rankRequired <= GetInt(PROFILE, "level") && !HasSection(QuestSection((int)q)))
			{
				quests.Add((int)q);
			}
		}
		return quests;
	}

	/// <summary>
	/// Fills the empty quest slots (BattlePassIntSlotsCount) with unviewed quests: a new account's
	/// with the DailyQuestInitialQuests, otherwise with DAILY QUEST rows at random. One of the rows
	/// left over becomes the next replacement (dailyquest_replace_id).
	/// </summary>
	void GiveDailyQuests(bool initial, bool send)
	{
		List<int> slots = new List<int>();
		for (int i = 0; i < Setting(SettingsIdentifier.BattlePassIntSlotsCount); i++)
		{
			slots.Add(i);
		}
		foreach (DailyQuestIdentifier q in Enum.GetValues(typeof(DailyQuestIdentifier)))
		{
			if (HasSection(QuestSection((int)q)))
			{
				slots.Remove(GetInt(QuestSection((int)q), "slot_index"));
			}
		}
		DailyQuestIdentifier[] preferred = new DailyQuestIdentifier[0];
		if (initial)
		{
			(SettingText(SettingsIdentifier.DailyQuestInitialQuests) ?? string.Empty).TryParseStringToIdentifierCollection(out preferred);
		}
		foreach (int slot in slots)
		{
			List<int> candidates = QuestCandidates();
			if (candidates.Count == 0)
			{
				break;
			}
			DailyQuestIdentifier first = Array.Find(preferred, q => candidates.Contains((int)q));
			int quest = first != 0 ? (int)first : candidates[random.Next(candidates.Count)];
			Set(QuestSection(quest), "slot_index", slot, send);
			Set(QuestSection(quest), "progress", 0, send);
			Set(QuestSection(quest), "viewed_progress", -1, send);
		}
		Set(PROFILE, "dailyquest_renew_ts", TimeHelper.now, send);
		PickReplacementQuest(send);
	}

	void PickReplacementQuest(bool send)
	{
		List<int> candidates = QuestCandidates();
		Set(PROFILE, "dailyquest_replace_id", candidates.Count == 0 ? 0 : candidates[random.Next(candidates.Count)], send);
	}

	/// <summary>
	/// Once a day (UTC) the empty quest slots are filled.
	/// </summary>
	void RenewDailyQuests()
	{
		if (GetLong(PROFILE, "dailyquest_renew_ts") / DAY_MS < TimeHelper.now / DAY_MS)
		{
			GiveDailyQuests(false, true);
		}
	}

	/// <summary>
	/// Once a day (UTC) an unfinished quest can be swapped for the replacement quest, which takes
	/// its slot from the start (NEW_QUEST); the other quests keep their progress.
	/// </summary>
	void ReplaceDailyQuest()
	{
		int old = ReqInt("questIndex", 0);
		int next = GetInt(PROFILE, "dailyquest_replace_id");
		DailyQuestRecord record = DataManager.DailyQuestModel.GetById((DailyQuestIdentifier)old);
		if (!HasSection(QuestSection(old)) || record == null || GetInt(QuestSection(old), "progress") >= record.target
			|| next == 0 || HasSection(QuestSection(next)) || GetLong(PROFILE, "dailyquest_replace_ts") / DAY_MS >= TimeHelper.now / DAY_MS)
		{
			return;
		}
		int slot = GetInt(QuestSection(old), "slot_index");
		DeleteSection(QuestSection(old));
		Set(QuestSection(next), "slot_index", slot);
		Set(QuestSection(next), "progress", 0);
		Set(QuestSection(next), "viewed_progress", -1);
		Set(PROFILE, "dailyquest_replace_ts", TimeHelper.now);
		PickReplacementQuest(true);
		Send("NEW_QUEST", next);
	}

	/// <summary>
	/// Counts a resolved match for the player's quests by their condition: shots, moves, the match
	/// itself, a first place with the class the quest names. Progress stops at the target.
	/// </summary>
	void CountDailyQuests(int position)
	{
		foreach (DailyQuestIdentifier q in Enum.GetValues(typeof(DailyQuestIdentifier)))
		{
			string section = QuestSection((int)q);
			DailyQuestRecord record = DataManager.DailyQuestModel.GetById(q);
			if (!HasSection(section) || record == null)
			{
				continue;
			}
			PlayerClassIdentifier playerClass;
			int amount = 0;
			switch (record.conditionType)
			{
				case "Shoot": amount = ReqInt("shootCount", 0); break;
				case "Move": amount = ReqInt("moveCount", 0); break;
				case "Play": amount = 1; break;
				case "FinishFirstClass":
					amount = position == 1 && record.conditionData.TryParseIdentifierEnum(out playerClass) && (int)playerClass == ReqInt("classIdentifier", 0) ? 1 : 0;
					break;
			}
			int progress = GetInt(section, "progress");
			if (amount > 0 && progress < record.target)
			{
				Set(section, "progress", (int)Math.Min(record.target, progress + amount));
				if (progress + amount >= record.target)
				{
					EarnQuestStamp();
				}
			}
		}
	}

	/// <summary>
	/// Marks the quests and the stamps viewed; a finished quest pays its DAILY QUEST reward
	/// (QUEST_REWARDS) and leaves its slot to the next renewal.
	/// </summary>
	void DailyQuestsViewed()
	{
		for (int i = 0; HasSection(StampSection(i)); i++)
		{
			Set(StampSection(i), "viewed_progress", GetInt(StampSection(i), "progress"));
		}
		List<Dictionary<string, object>> rewards = new List<Dictionary<string, object>>();
		foreach (string id in ReqStrList("questIdentifiers"))
		{
			int quest;
			string section = "dailyquest_" + id;
			if (!HasSection(section) || !int.TryParse(id, out quest))
			{
				continue;
			}
			DailyQuestRecord record = DataManager.DailyQuestModel.GetById((DailyQuestIdentifier)quest);
			BPCurrencyType currency;
			int value;
			if (record != null && GetInt(section, "progress") >= record.target && record.rewardCategory.TryParseIdentifierEnum(out currency)
				&& int.TryParse(record.rewardValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			{
				Grant(currency, value);
				rewards.Add(new Dictionary<string, object> { { "rarity", record.rewardCategory }, { "identifier", 0 }, { "amount", value } });
				DeleteSection(section);
			}
			else
			{
				Set(section, "viewed_progress", GetInt(section, "progress"));
			}
		}
		if (rewards.Count > 0)
		{
			Send("QUEST_REWARDS", RewardsJson(rewards));
		}
	}

	static List<FameBoardRecord> FameTiers(GameEventIdentifier ev)
	{
		return DataManager.FameBoardModel.GetTierListForBoard(DataManager.GameEventModel.GetFameBoardName(ev) ?? string.Empty);
	}

	/// <summary>
	/// The weekly events of the GAME EVENT sheet take turns, one a week from Monday 00:00 UTC: the
	/// current one goes out as WEEKLY_EVENT and the player gets a fresh section for its week. An
	/// event whose week is over pays once the spurs of the highest FAME BOARD tier its fame reached
	/// (END_EVENT_REWARDS). The date events whose days hold today go out as DATE_EVENTS.
	/// </summary>
	void UpdateGameEvents()
	{
		long now = TimeHelper.now;
		long weekStart = (now / DAY_MS - (now / DAY_MS + 3) % 7) * DAY_MS;
		Json ended = new Json().BeginObject().Name("data").BeginArray();
		int endedCount = 0;
		List<GameEventIdentifier> weekly = new List<GameEventIdentifier>();
		foreach (GameEventIdentifier ev in Enum.GetValues(typeof(GameEventIdentifier)))
		{
			string section = "gameevent_" + (int)ev;
			if (DataManager.GameEventModel.GetEventType(ev) == GameEventType.Weekly)
			{
				weekly.Add(ev);
			}
			if (!HasSection(section) || GetLong(section, "end_rewards_claimed_timestamp") != 0 || GetLong(section, "event_start_timestamp") + 7 * DAY_MS > now)
			{
				continue;
			}
			int spurs = 0;
			foreach (FameBoardRecord tier in FameTiers(ev))
			{
				if (tier.famePoints <= GetInt(section, "fame"))
				{
					spurs = tier.spurs;
				}
			}
			Grant(BPCurrencyType.Spurs, spurs);
			Set(section, "end_rewards_claimed_timestamp", now);
			ended.BeginObject().Name("id").Value((int)ev).Name("spurs").Value(spurs).EndObject();
			endedCount++;
		}
		if (endedCount > 0)
		{
			Send("END_EVENT_REWARDS", ended.EndArray().EndObject().ToString());
		}
		Json dated = new Json().BeginObject().Name("data").BeginArray();
		foreach (GameEventIdentifier ev in Enum.GetValues(typeof(GameEventIdentifier)))
		{
			DateTime start, end;
			if (DateEventDays(ev, out start, out end))
			{
				dated.BeginObject().Name("id").Value((int)ev).Name("start").Value(new DateTimeOffset(start).ToUnixTimeMilliseconds())
					.Name("end").Value(new DateTimeOffset(end).ToUnixTimeMilliseconds()).EndObject();
			}
		}
		Send("DATE_EVENTS", dated.EndArray().EndObject().ToString());
		if (weekly.Count == 0)
		{
			return;
		}
		GameEventIdentifier current = weekly[(int)((weekStart / DAY_MS + 3) / 7 % weekly.Count)];
		string currentSection = "gameevent_" + (int)current;
		if (!HasSection(currentSection) || GetLong(currentSection, "event_start_timestamp") != weekStart)
		{
			Set(currentSection, "event_start_timestamp", weekStart);
			Set(currentSection, "end_rewards_claimed_timestamp", 0L);
			Set(currentSection, "fame", 0);
			Set(currentSection, "fame_rewards_claimed", new List<int>());
			Set(currentSection, "gameeventmultiplier_selected", 0);
		}
		Send("WEEKLY_EVENT", new Json().BeginObject().Name("id").Value((int)current).Name("start").Value(weekStart)
			.Name("end").Value(weekStart + 7 * DAY_MS).EndObject().ToString());
	}

	/// <summary>
	/// A date event of the sheet (from day-month to day-month, each year) whose days hold today:
	/// their start and end.
	/// </summary>
	static bool DateEventDays(GameEventIdentifier ev, out DateTime start, out DateTime end)
	{
		DateTime today = TimeHelper.nowDT.Date;
		GameEventRecord record = DataManager.GameEventModel.GetEventType(ev) == GameEventType.Date ? DataManager.GameEventModel.GetRecord(ev) : null;
		start = end = today;
		if (record == null || record.dateStartDay < 1 || record.dateEndDay < 1)
		{
			return false;
		}
		start = new DateTime(today.Year, record.dateStartMonth, record.dateStartDay, 0, 0, 0, DateTimeKind.Utc);
		start = start > today ? start.AddYears(-1) : start;
		end = new DateTime(start.Year, record.dateEndMonth, record.dateEndDay, 0, 0, 0, DateTimeKind.Utc).AddDays(1);
		end = end <= start ? end.AddYears(1) : end;
		return today < end;
	}

	/// <summary>
	/// An event runs during the days that hold it (a date event) or the week it was handed out for
	/// (a weekly event), as UpdateGameEvents hands them out.
	/// </summary>
	internal bool IsEventRunning(GameEventIdentifier ev)
	{
		DateTime dateStart, dateEnd;
		if (DataManager.GameEventModel.GetEventType(ev) == GameEventType.Date)
		{
			return DateEventDays(ev, out dateStart, out dateEnd);
		}
		string section = "gameevent_" + (int)ev;
		long start = GetLong(section, "event_start_timestamp");
		return HasSection(section) && start <= TimeHelper.now && TimeHelper.now < start + 7 * DAY_MS;
	}

	/// <summary>
	/// Pays the checkpoint bonus of a FAME BOARD tier once the event's fame reaches it: a strongbox
	/// opens into its rewards (CHECKPOINT_REWARD_STRONGBOX), gold or stars are added.
	/// </summary>
	void ClaimEventReward()
	{
		GameEventIdentifier ev = (GameEventIdentifier)ReqInt("eventIndex", 0);
		int tier = ReqInt("tierIndex", -1);
		string section = "gameevent_" + (int)ev;
		FameBoardRecord record = HasSection(section) ? FameTiers(ev).Find(r => r.tier == tier) : null;
		List<int> claimed = GetIntList(section, "fame_rewards_claimed");
		if (record == null)
		{
			Send("INVALID_EVENT", 1);
		}
		else if (!record.HasCheckpointReward())
		{
			Send("NO_REWARD", 1);
		}
		else if (claimed.Contains(tier))
		{
			Send("ALREADY_REWARDED", 1);
		}
		else if (GetInt(section, "fame") < record.famePoints)
		{
			Send("NOT_ENOUGH_FAME", 1);
		}
		else
		{
			claimed.Add(tier);
			Set(section, "fame_rewards_claimed", claimed);
			StrongboxIdentifier box;
			int amount;
			int.TryParse(record.checkpointBonusValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out amount);
			switch (record.checkpointBonusType)
			{
				case RewardCategory.Strongbox:
					if (record.checkpointBonusValue.TryParseIdentifierEnum(out box))
					{
						Send("CHECKPOINT_REWARD_STRONGBOX", RewardsJson(StrongboxRewards(box, GetInt(PROFILE, "towntier_selected"))));
					}
					break;
				case RewardCategory.Gold: Grant(BPCurrencyType.Gold, amount); break;
				case RewardCategory.Stars: Grant(BPCurrencyType.Stars, amount); break;
			}
		}
	}

	/// <summary>
	/// A wanted streak ends WantedPlayerExpiration seconds after the last match.
	/// </summary>
	void CheckWantedExpiration()
	{
		if (GetInt(PROFILE, "wanted_streak") > 0 && TimeHelper.now > GetLong(PROFILE, "wanted_timestamp") + Setting(SettingsIdentifier.WantedPlayerExpiration) * 1000L)
		{
			Set(PROFILE, "wanted_streak", 0);
			Set(PROFILE, "wanted_bounty", 0);
		}
	}

	// PRIVATE MATCHES ----------------------------------

	void HostPrivateMatch()
	{
		if (GetLong(PROFILE, "gold") < Setting(SettingsIdentifier.PRIVATE_MATCH_COST))
		{
			Send("NO_GOLD", 1);
			return;
		}
		hostedMatchId = uid + "-" + TimeHelper.now;
		Send("matchId", hostedMatchId);
	}

	/// <summary>
	/// A lobby can start once it was hosted and not cancelled; there is nobody else to invite.
	/// </summary>
	void ClearPrivateMatch()
	{
		bool cancelled = ReqStr("isCancelled", "false") == "true";
		Send("canStartMatch", hostedMatchId != null && !cancelled ? 1 : 0);
		hostedMatchId = null;
	}

	void PrivateMatchInvite()
	{
		if (hostedMatchId == null)
		{
			Send("INVALID_MATCHID", 1);
		}
	}

	// TUTORIAL ---------------------------------------------

	/// <summary>
	/// Moves the player on to the next chapter of the TUTORIAL CHAPTERS sheet; after the last one
	/// the tutorial is completed.
	/// </summary>
	void CompleteTutorialChapter()
	{
		TutorialChaptersIdentifier chapter = (TutorialChaptersIdentifier)ReqInt("chapterIndex", 0);
		if (chapter == TutorialChaptersIdentifier.None || (int)chapter != GetInt(PROFILE, "tutorial_chapter"))
		{
			Send("invalid_chapter", 1);
			return;
		}
		TutorialChaptersIdentifier next = DataManager.TutorialChaptersModel.GetNextChapter(chapter);
		Set(PROFILE, "tutorial_chapter", (int)next);
		Send("new_chapter", (int)next);
		if (next == TutorialChaptersIdentifier.None)
		{
			Set(PROFILE, "tutorial_completed", 1);
			Send("tutorial_ended", 1);
		}
	}

	void ResetOnDemandTutorials()
	{
		foreach (TutorialChaptersIdentifier chapter in Enum.GetValues(typeof(TutorialChaptersIdentifier)))
		{
			if (HasSection("tutorialod_" + (int)chapter))
			{
				DeleteSection("tutorialod_" + (int)chapter);
			}
		}
	}

	// HELPERS ------------------------------------------------

	static int Setting(SettingsIdentifier id)
	{
		int value;
		DataManager.SettingsModel.TryGetValue(id, out value);
		return value;
	}

	static string SettingText(SettingsIdentifier id)
	{
		string value;
		DataManager.SettingsModel.TryGetValue(id, out value);
		return value;
	}

	/// <summary>
	/// The numbers of a comma-separated text; other items are left out.
	/// </summary>
	static int[] Ints(string text)
	{
		List<int> values = new List<int>();
		foreach (string item in (text ?? string.Empty).Split(','))
		{
			int v;
			if (int.TryParse(item.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
			{
				values.Add(v);
			}
		}
		return values.ToArray();
	}

	/// <summary>
	/// A request's argument that is a number, or dflt.
	/// </summary>
	new int ReqInt(string key, int dflt)
	{
		try
		{
			return base.ReqInt(key, dflt);
		}
		catch (InvalidCastException)
		{
			return dflt;
		}
	}

	new string ReqStr(string key, string dflt)
	{
		try
		{
			return base.ReqStr(key, dflt);
		}
		catch (InvalidCastException)
		{
			return dflt;
		}
	}
}
