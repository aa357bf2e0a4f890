/*
 * Shared value types for the game's results, rewards, matchmaking, server links, settings keys and
 * round data, all declared at top level with no namespace. Most are plain enums whose members take
 * implicit values counting up from zero, so each member's number depends on its position.
 * RewardCategory and SettingsIdentifier tag every member with a string through the
 * IdentifierExtensions.Identifier attribute, which gives each value a text form beside its number.
 * The structs hold fields only and have no methods, so a default instance has zero, false or null
 * in every field.
 */
using UnityEngine;
using System;

/// <summary>
/// Members run Earnings 0, Multipliers 1, Total 2, Strongbox 3, Misc 4; reordering them changes
/// these numbers for any code that stores or compares the integer.
/// </summary>
public enum ResultsCategoryType
{
    Earnings,
    Multipliers,
    Total,
    Strongbox,
    Misc
}


/// <summary>
/// Gold 0, Experience 1, Fame 2, matching the three int counters that
/// RewardCellData_GoldAndExperience carries.
/// </summary>
public enum ResultsRewardType
{
    Gold,
    Experience,
    Fame
}

/// <summary>
/// Values run from None 0 to Bundle 6, and each member carries an upper-case string through the
/// Identifier attribute. Renaming a member does not change that string, which is the text form
/// attached to the value.
/// </summary>
public enum RewardCategory
{
	/// <summary>
	/// None is value 0, so a RewardCategory field left at its default reads as None.
	/// </summary>
	[IdentifierExtensions.Identifier("NONE")]
	None,
	[IdentifierExtensions.Identifier("STARS")]
	Stars,
	[IdentifierExtensions.Identifier("GOLD")]
	Gold,
	[IdentifierExtensions.Identifier("GEAR")]
	Gear,
	[IdentifierExtensions.Identifier("STRONGBOX")]
	Strongbox,
	[IdentifierExtensions.Identifier("POKERBOX")]
	Pokerbox,
	/// <summary>
	/// The trailing comma after Bundle is legal C#; a member appended below it without a number
	/// would take value 7.
	/// </summary>
	[IdentifierExtensions.Identifier("BUNDLE")]
	Bundle,
}


/// <summary>
/// Card reward for one result cell. Being a struct, it is copied on assignment, so changing amount
/// on a copy leaves the original untouched; a default instance has isPokerCard false and amount 0.
/// </summary>
public struct RewardCellData_Card
{
    public bool isPokerCard;
    public CardSuitType cardSuitType;
    public CardValueType cardValueType;
    public PlayerClassIdentifier playerClass;
    public CardRarityIdentifier rarity;
    /// <summary>
    /// A plain int with no range check here, so zero or negative counts are stored as given.
    /// </summary>
    public int amount;
}

/// <summary>
/// Gold, experience and fame for one results cell, kept as separate ints; assigning the struct
/// copies all five fields together.
/// </summary>
public struct RewardCellData_GoldAndExperience
{
    public int gold;
    public int experience;
    public int fame;
    /// <summary>
    /// Kept as its own int beside fame, and the struct does not combine the two, so fame stays
    /// exactly as assigned. It defaults to 0 when unset.
    /// </summary>
    public int fameMultiplier;
    /// <summary>
    /// Defaults to false, so a cell is marked as a game event only when this is set explicitly.
    /// </summary>
    public bool isGameEvent;
}

/// <summary>
/// Pairs a strongbox kind with a full flag; a default instance has strongBoxIdentifier 0, which is
/// StrongboxIdentifier.None, and strongboxFull false.
/// </summary>
public struct RewardCellData_StrongBox
{
    public StrongboxIdentifier strongBoxIdentifier;
    public bool strongboxFull;
}

/// <summary>
/// View kinds run from None 0 to GameEventEnded 7; because None is zero, it is the value of any
/// field left at its default.
/// </summary>
public enum RewardViewType
{
    None,
    RankUp,
    GearPurchase,
    Strongbox,
    WarChest,
    CharacterReveal,
    ClassPromotion,
    GameEventEnded,
}

/// <summary>
/// Wraps a single int so round data can be passed as a value; new RoundData() has turn 0.
/// </summary>
public struct RoundData
{
    public int turn;
}

/// <summary>
/// States run SearchingForPlayers 0, JoiningRoom 1, WaitingForPlayersInRoom 2, StartingGame 3 and
/// ErrorRemotePlayerLeft 4. The last is the only member that names an error, and a default field
/// reads as SearchingForPlayers.
/// </summary>
public enum SearchState
{
	SearchingForPlayers,
	JoiningRoom,
	WaitingForPlayersInRoom,
	StartingGame,
	ErrorRemotePlayerLeft
}

/// <summary>
/// MasterServer 0, GameServer 1, NameServer 2; a field left at its default reads as MasterServer.
/// </summary>
public enum ServerConnection
{
    MasterServer,
    GameServer,
    NameServer
}

/// <summary>
/// Settings keys stored as short, which holds values up to 32767, so the top value here, 187, fits
/// with room to spare. The list starts at 1, so 0 has no member and default(SettingsIdentifier)
/// matches no named key. Each member carries a spaced, readable string through the Identifier
/// attribute.
/// </summary>
public enum SettingsIdentifier : short
{
	/// <summary>
	/// From here values are implicit: AnimationDelay 1, Maximumcalculations 2, and so on, one
	/// higher per member, down to DailyQuestInitialQuests at 97.
	/// </summary>
	[IdentifierExtensions.Identifier("Animation Delay")]
	AnimationDelay = 1,
	[IdentifierExtensions.Identifier("Maximum calculations")]
	Maximumcalculations,
	[IdentifierExtensions.Identifier("Score Screen Show Time")]
	ScoreScreenShowTime,
	[IdentifierExtensions.Identifier("Tile Spacing")]
	TileSpacing,
	[IdentifierExtensions.Identifier("Turn Timer Almost Out Of Seconds")]
	TurnTimerAlmostOutOfSeconds,
	[IdentifierExtensions.Identifier("Player Colors")]
	PlayerColors,
	[IdentifierExtensions.Identifier("Main Menu Music")]
	MainMenuMusic,
	[IdentifierExtensions.Identifier("Round Countdown Duration")]
	RoundCountdownDuration,
	[IdentifierExtensions.Identifier("Tile Held Duration")]
	TileHeldDuration,
	[IdentifierExtensions.Identifier("Tile Sharing Object Distance ")]
	TileSharingObjectDistance,
	[IdentifierExtensions.Identifier("Wanted Expiration Time")]
	WantedExpirationTime,
	[IdentifierExtensions.Identifier("Wanted Kills")]
	WantedKills,
	[IdentifierExtensions.Identifier("Wanted Multipliers")]
	WantedMultipliers,
	[IdentifierExtensions.Identifier("Wanted Bounty Base")]
	WantedBountyBase,
	[IdentifierExtensions.Identifier("Wanted Bounty Per Kill")]
	WantedBountyPerKill,
	[IdentifierExtensions.Identifier("Strongbox Countdown Skip Cost")]
	StrongboxCountdownSkipCost,
	[IdentifierExtensions.Identifier("Strongbox Earned On Position")]
	StrongboxEarnedOnPosition,
	/// <summary>
	/// EarningsXPPlacements is 18, and the six EarningsXP keys from here to
	/// EarningsXPPerDeathPenalty take 18 through 23 in order.
	/// </summary>
	[IdentifierExtensions.Identifier("Earnings XP Placements")]
	EarningsXPPlacements,
	[IdentifierExtensions.Identifier("Earnings XP Per Kill")]
	EarningsXPPerKill,
	[IdentifierExtensions.Identifier("Earnings XP No Kills Penalty")]
	EarningsXPNoKillsPenalty,
	[IdentifierExtensions.Identifier("Earnings XP Per Revenge")]
	EarningsXPPerRevenge,
	[IdentifierExtensions.Identifier("Earnings XP Per Distinction")]
	EarningsXPPerDistinction,
	[IdentifierExtensions.Identifier("Earnings XP Per Death Penalty")]
	EarningsXPPerDeathPenalty,
	[IdentifierExtensions.Identifier("Distance Swiping Threshhold")]
	DistanceSwipingThreshhold,
	[IdentifierExtensions.Identifier("Swipe Slope Prevention")]
	SwipeSlopePrevention,
	[IdentifierExtensions.Identifier("Hazard Helper Killed Color Code")]
	HazardHelperKilledColorCode,
	[IdentifierExtensions.Identifier("End Round Delay")]
	EndRoundDelay,	
	[IdentifierExtensions.Identifier("Casino Offers Expiration Time")]
	CasinoOffersExpirationTime,
	[IdentifierExtensions.Identifier("Free Cards Cooldown Time")]
	FreeCardsCooldownTime,
	[IdentifierExtensions.Identifier("Duplicate Poker Card To Gold")]
	DuplicatePokerCardToGold,	
	[IdentifierExtensions.Identifier("Max Rarity Card To Spurs")]
	MaxRarityCardToSpurs,
	[IdentifierExtensions.Identifier("Class Card Progress Full Color")]
	ClassCardProgressFullColor,
	[IdentifierExtensions.Identifier("Class Card Progress Not Full Color")]
	ClassCardProgressNotFullColor,
	[IdentifierExtensions.Identifier("Badge Color Promote Class")]
	BadgeColorPromoteClass,
	[IdentifierExtensions.Identifier("Badge Color Break Out Of Jail")]
	BadgeColorBreakOutOfJail,
	[IdentifierExtensions.Identifier("Suicide Action Setting")]
	SuicideActionSetting,
	[IdentifierExtensions.Identifier("Town Banner Color Best Value")]
	TownBannerColorBestValue,
	[IdentifierExtensions.Identifier("Town Banner Color Most Popular")]
	TownBannerColorMostPopular,
	[IdentifierExtensions.Identifier("Town Banner Color On Sale")]
	TownBannerColorOnSale,
	/// <summary>
	/// PurchaseStarsToGoldMultiplier is 40 and sits between the town banner color keys and the war
	/// strongbox keys, which are 41 and 42.
	/// </summary>
	[IdentifierExtensions.Identifier("Purchase Stars To Gold Multiplier")]
	PurchaseStarsToGoldMultiplier,
	[IdentifierExtensions.Identifier("War Strongbox Kill Count")]
	WarStrongboxKillCount,
	[IdentifierExtensions.Identifier("War Strongbox Cooldown Time")]
	WarStrongboxCooldownTime,
	[IdentifierExtensions.Identifier("Town Banner Cell Color Gold")]
	TownBannerCellColorGold,
	[IdentifierExtensions.Identifier("Town Banner Cell Color Stars")]
	TownBannerCellColorStars,
	[IdentifierExtensions.Identifier("Town Banner Cell Color Gear")]
	TownBannerCellColorGear,
	[IdentifierExtensions.Identifier("Town Banner Cell Color Strongbox")]
	TownBannerCellColorStrongbox,
	[IdentifierExtensions.Identifier("Town Banner Cell Color Pokerbox")]
	TownBannerCellColorPokerbox,
	[IdentifierExtensions.Identifier("GeneralStore Strongbox Gradient Background")]
	GeneralStoreStrongboxGradientBackground,
	[IdentifierExtensions.Identifier("GeneralStore Pokerbox Gradient Background")]
	GeneralStorePokerboxGradientBackground,
	/// <summary>
	/// The three rank range keys take 50, 51 and 52, and the three matching "For Range" keys below
	/// take 53, 54 and 55, so each range key and its counterpart are three values apart.
	/// </summary>
	[IdentifierExtensions.Identifier("Store Strongbox Rank Range 1")]
	StoreStrongboxRankRange1,
	[IdentifierExtensions.Identifier("Store Strongbox Rank Range 2")]
	StoreStrongboxRankRange2,
	[IdentifierExtensions.Identifier("Store Strongbox Rank Range 3")]
	StoreStrongboxRankRange3,
	[IdentifierExtensions.Identifier("Store Strongboxes For Range 1")]
	StoreStrongboxesForRange1 ,
	[IdentifierExtensions.Identifier("Store Strongboxes For Range 2")]
	StoreStrongboxesForRange2,
	[IdentifierExtensions.Identifier("Store Strongboxes For Range 3")]
	StoreStrongboxesForRange3,
	/// <summary>
	/// The weekly and dated game event keys alternate from 56 to 63, weekly first in each pair.
	/// </summary>
	[IdentifierExtensions.Identifier("Game Events Time of Day Start Weekly")]
	GameEventsTimeofDayStartWeekly,
	[IdentifierExtensions.Identifier("Game Events Time of Day Start Date")]
	GameEventsTimeofDayStartDate,			
	[IdentifierExtensions.Identifier("Game Events Time of Day End Weekly")]
	GameEventsTimeofDayEndWeekly,
	[IdentifierExtensions.Identifier("Game Events Time of Day End Date")]
	GameEventsTimeofDayEndDate,
	[IdentifierExtensions.Identifier("Game Events Rank Requirement Weekly")]
	GameEventsWeeklyRankRequirement,
	[IdentifierExtensions.Identifier("Game Events Rank Requirement Date")]
	GameEventsDateRankRequirement,
	[IdentifierExtensions.Identifier("Game Events Tease Start Weekly")]
	GameEventsWeeklyTeaseStart,
	[IdentifierExtensions.Identifier("Game Events Tease Start Date")]
	GameEventsDateTeaseStart,
	[IdentifierExtensions.Identifier("Battle Mode Standoff Color")]
	BattleModeStandoffColor,
	[IdentifierExtensions.Identifier("Battle Mode Weekly Color")]
	BattleModeWeeklyColor,
	/// <summary>
	/// BotFirstNames is 66; BotLastNames and BotNameAdditions sit much further down at 86 and 87,
	/// not next to it.
	/// </summary>
	[IdentifierExtensions.Identifier("Bot First Names")]
	BotFirstNames,
	[IdentifierExtensions.Identifier("Game Event Timer Highlight Almost Over Time")]
	GameEventTimerHighlightAlmostOverTime,
	[IdentifierExtensions.Identifier("Friendly Match Banner Color")]
	FriendlyMatchBannerColor,
	/// <summary>
	/// NicknameMinCharacters 69 and NicknameMaxCharacters 70 are separate keys from
	/// NICK_LENGTH_MINIMUM 149 and NICK_LENGTH_MAXIMUM 148, each with its own number.
	/// </summary>
	[IdentifierExtensions.Identifier("Nickname Min Characters")]
	NicknameMinCharacters,
	[IdentifierExtensions.Identifier("Nickname Max Characters")]
	NicknameMaxCharacters,
	[IdentifierExtensions.Identifier("Tutorial Forced Bot Matchmake Count")]
	TutorialForcedBotMatchmakeCount,
	[IdentifierExtensions.Identifier("Email Help To")]
	EmailHelpTo,
	[IdentifierExtensions.Identifier("Nickname Set Allowed")]
	NicknameSetAllowed,
	/// <summary>
	/// The three initial currency keys take 74, 75 and 76, in the order gold, stars, spurs.
	/// </summary>
	[IdentifierExtensions.Identifier("Currency Initial Gold")]
	CurrencyInitialGold,
	[IdentifierExtensions.Identifier("Currency Initial Stars")]
	CurrencyInitialStars,
	[IdentifierExtensions.Identifier("Currency Initial Spurs")]
	CurrencyInitialSpurs,
	[IdentifierExtensions.Identifier("News URL")]
	NewsURL,
	[IdentifierExtensions.Identifier("First Blood No Horse Movement")]
	FirstBloodNoHorseMovement,
	[IdentifierExtensions.Identifier("First Blood Horse Movement")]
	FirstBloodHorseMovement,
	[IdentifierExtensions.Identifier("Earnings XP Rank Factor")]
	EarningsXPRankFactor,
	[IdentifierExtensions.Identifier("Wanted Bounty Max")]
	WantedBountyMax,
	[IdentifierExtensions.Identifier("Private Match Auto Start In Seconds")]
	PrivateMatchAutoStartInSeconds,
	[IdentifierExtensions.Identifier("Friends And Private Match Enabled")]
	FriendsAndPrivateMatchEnabled,
	[IdentifierExtensions.Identifier("Friends Offline After Minutes")]
	FriendsOfflineAfterMinutes,
	[IdentifierExtensions.Identifier("Private Match Host Gold Ante")]
	PrivateMatchHostGoldAnte,
	[IdentifierExtensions.Identifier("Bot Last Names")]
	BotLastNames,
	[IdentifierExtensions.Identifier("Bot Name Additions")]
	BotNameAdditions,
	[IdentifierExtensions.Identifier("Daily Quest Max Active")]
	DailyQuestMaxActive,
	[IdentifierExtensions.Identifier("Daily Quest Replace Cooldown Seconds")]
	DailyQuestReplaceCooldownSeconds,
	[IdentifierExtensions.Identifier("Daily Quest Renew Cooldown Seconds")]
	DailyQuestRenewCooldownSeconds,
	[IdentifierExtensions.Identifier("Daily Quest Max Renew Amount")]
	DailyQuestMaxRenewAmount,
	[IdentifierExtensions.Identifier("Daily Quest Max Category Short")]
	DailyQuestMaxCategoryShort,
	[IdentifierExtensions.Identifier("Daily Quest Max Category Medium")]
	DailyQuestMaxCategoryMedium,
	[IdentifierExtensions.Identifier("Daily Quest Max Category Long")]
	DailyQuestMaxCategoryLong,
	[IdentifierExtensions.Identifier("Daily Quest Stamps Required")]
	DailyQuestTargetClues,
	[IdentifierExtensions.Identifier("Daily Quest Grand Prize List")]
	DailyQuestGrandPrizeList,
	/// <summary>
	/// DailyQuestInitialQuests is 97, the last implicit value. Adding a member anywhere above
	/// shifts every later implicit value up by one. Five such additions would push this one to 102,
	/// and C# would accept the clash with MatchmakingTimeoutSeconds without any error.
	/// </summary>
	[IdentifierExtensions.Identifier("Daily Quest Initial Quests")]
	DailyQuestInitialQuests,
	/// <summary>
	/// Explicit numbering starts at 102, so 98 through 101 have no member, and casting those
	/// numbers to this enum gives unnamed values.
	/// </summary>
	[IdentifierExtensions.Identifier("Matchmaking Timeout Seconds")]
	MatchmakingTimeoutSeconds = 102,
	/// <summary>
	/// From here every member has an explicit number rising by one up to 187, so these values stay
	/// fixed when members above are added or reordered.
	/// </summary>
	[IdentifierExtensions.Identifier("Force Upgrade")]
	ForceUpgrade = 103,
	[IdentifierExtensions.Identifier("Town Banner Cell Color Bundle")]
	TownBannerCellColorBundle = 104,
	[IdentifierExtensions.Identifier("Bundle Starter Minimum Matches Played")]
	BundleStarterMinimumMatchesPlayed = 105,
	[IdentifierExtensions.Identifier("Bundle Starter Promo Duration Seconds")]
	BundleStarterPromoDurationSeconds = 106,
	[IdentifierExtensions.Identifier("Flyoff Contextual Gameplay Max Level")]
	FlyoffContextualGameplayMaxLevel = 107,
	[IdentifierExtensions.Identifier("Website Facebook Pocket Cowboys")]
	WebsiteFacebookPocketCowboys = 108,
	[IdentifierExtensions.Identifier("Website Twitter Pocket Cowboys")]
	WebsiteTwitterPocketCowboys = 109,
	/// <summary>
	/// The two cross-promo rank keys are 110 and 111; CrossPromo1MinRank further down is a separate
	/// key at 126.
	/// </summary>
	[IdentifierExtensions.Identifier("Cross Promo TMH Rank One")]
	CrossPromoTMHRankOne = 110,
	[IdentifierExtensions.Identifier("Cross Promo TMH Rank Two")]
	CrossPromoTMHRankTwo = 111,
	[IdentifierExtensions.Identifier("Almost Out Of Time")]
	AlmostOutOfTime = 112,
	[IdentifierExtensions.Identifier("Bank Cell Best Value Background")]
	BankCellBestValueBackground = 113,
	[IdentifierExtensions.Identifier("Bank Cell Most Popular Background")]
	BankCellMostPopularBackground = 114,
	[IdentifierExtensions.Identifier("Bank Cell Sale Background")]
	BankCellSaleBackground = 115,
	[IdentifierExtensions.Identifier("Battle Banner Friendly Match Color")]
	BattleBannerFriendlyMatchColor = 116,
	[IdentifierExtensions.Identifier("Battle Banner Normal Color")]
	BattleBannerNormalColor = 117,
	[IdentifierExtensions.Identifier("Battle Banner Timer Ending Seconds")]
	BattleBannerTimerEndingSeconds = 118,
	[IdentifierExtensions.Identifier("Battle Banner Timer Normal Color")]
	BattleBannerTimerNormalColor = 119,
	[IdentifierExtensions.Identifier("Battle Pass Int Daily Quest Size")]
	BattlePassIntDailyQuestSize = 120,
	[IdentifierExtensions.Identifier("Battle Pass Int Slots Count")]
	BattlePassIntSlotsCount = 121,
	/// <summary>
	/// Upper-case names like this one only change how code refers to the key; its number, 122, and
	/// its attribute string follow the same pattern as the other members.
	/// </summary>
	[IdentifierExtensions.Identifier("Character Select Can Upgrade BG Color")]
	CHARACTER_SELECT_CAN_UPGRADE_BG_COLOR = 122,
	[IdentifierExtensions.Identifier("Character Select Unlock Promote BG Color")]
	CHARACTER_SELECT_UNLOCK_PROMOTE_BG_COLOR = 123,
	[IdentifierExtensions.Identifier("Countdown Duration")]
	COUNTDOWN_DURATION = 124,
	[IdentifierExtensions.Identifier("Clue Count BP Pass Complete")]
	ClueCountBPPassComplete = 125,
	[IdentifierExtensions.Identifier("Cross Promo 1 Min Rank")]
	CrossPromo1MinRank = 126,
	[IdentifierExtensions.Identifier("Custom Match Ante")]
	CustomMatchAnte = 127,
	[IdentifierExtensions.Identifier("Email Help Address")]
	EMAIL_HELP_ADDRESS = 128,
	[IdentifierExtensions.Identifier("Facebook Website Identifier")]
	FacebookWebsiteIdentifier = 129,
	[IdentifierExtensions.Identifier("Final Score For Place")]
	FinalScoreForPlace = 130,
	[IdentifierExtensions.Identifier("Final Score Kill Required")]
	FinalScoreKillRequired = 131,
	[IdentifierExtensions.Identifier("Final Score Per Death")]
	FinalScorePerDeath = 132,
	[IdentifierExtensions.Identifier("Final Score Per Distinction")]
	FinalScorePerDistinction = 133,
	[IdentifierExtensions.Identifier("Final Score Per Kill")]
	FinalScorePerKill = 134,
	[IdentifierExtensions.Identifier("Final Score Per Revenge")]
	FinalScorePerRevenge = 135,
	[IdentifierExtensions.Identifier("First Kill First Kill Horse Movement")]
	FirstKillFirstKillHorseMovement = 136,
	[IdentifierExtensions.Identifier("First Kill First Kill Movement")]
	FirstKillFirstKillMovement = 137,
	[IdentifierExtensions.Identifier("Friends Online Timeout")]
	FriendsOnlineTimeout = 138,
	[IdentifierExtensions.Identifier("Give BP Quest Count When Battle Start")]
	GiveBPQuestCountWhenBattleStart = 139,
	[IdentifierExtensions.Identifier("Gold Private Match Ante")]
	Gold_PrivateMatchAnte = 140,
	[IdentifierExtensions.Identifier("Honey Bottle Pack Gold Price")]
	HoneyBottlePackGoldPrice = 141,
	[IdentifierExtensions.Identifier("Howdy Level Unlock")]
	HowdyLevelUnlock = 142,
	[IdentifierExtensions.Identifier("Howdy Promo Countdown Cooldown Seconds")]
	HowdyPromoCountdownCooldownSeconds = 143,
	[IdentifierExtensions.Identifier("Keys Town Tier Ramp Up")]
	KeysTownTierRampUp = 144,
	[IdentifierExtensions.Identifier("Max Nick Changes")]
	MAX_NICK_CHANGES = 145,
	[IdentifierExtensions.Identifier("Multiplayer Ranked Color")]
	MULTIPLAYER_RANKED_COLOR = 146,
	[IdentifierExtensions.Identifier("Multiplayer Weekly Color")]
	MULTIPLAYER_WEEKLY_COLOR = 147,
	[IdentifierExtensions.Identifier("Nick Length Maximum")]
	NICK_LENGTH_MAXIMUM = 148,
	[IdentifierExtensions.Identifier("Nick Length Minimum")]
	NICK_LENGTH_MINIMUM = 149,
	[IdentifierExtensions.Identifier("Name Input Character Limit")]
	NameInputCharacterLimit = 150,
	[IdentifierExtensions.Identifier("News Paper URL")]
	NewsPaperURL = 151,
	[IdentifierExtensions.Identifier("Newsletter URL")]
	NewsletterURL = 152,
	[IdentifierExtensions.Identifier("Normal Wanted Max Bounty")]
	NormalWantedMaxBounty = 153,
	[IdentifierExtensions.Identifier("Pokerbox Free Cooldown")]
	POKERBOX_FREE_COOLDOWN = 154,
	[IdentifierExtensions.Identifier("Private Match Cost")]
	PRIVATE_MATCH_COST = 155,
	[IdentifierExtensions.Identifier("Private Match Invite Timeout")]
	PRIVATE_MATCH_INVITE_TIMEOUT = 156,
	[IdentifierExtensions.Identifier("Player Gets Wanted After X Kills")]
	PlayerGetsWantedAfterXKills = 157,
	[IdentifierExtensions.Identifier("Pokerbox Rarity Rare")]
	PokerboxRarityRare = 158,
	[IdentifierExtensions.Identifier("Private Lobby Wait Time")]
	PrivateLobbyWaitTime = 159,
	[IdentifierExtensions.Identifier("Progress Green Color")]
	ProgressGreenColor = 160,
	[IdentifierExtensions.Identifier("Rank Requirement Dated Event")]
	RANK_REQUIREMENT_DATED_EVENT = 161,
	[IdentifierExtensions.Identifier("Rank Requirement Weekly Event")]
	RANK_REQUIREMENT_WEEKLY_EVENT = 162,
	[IdentifierExtensions.Identifier("Rarity Max TO Spurs")]
	RARITY_MAX_TO_SPURS = 163,
	[IdentifierExtensions.Identifier("Reward Strongboxes Level 1")]
	RewardStrongboxesLevel1 = 164,
	[IdentifierExtensions.Identifier("Reward Strongboxes Level 2")]
	RewardStrongboxesLevel2 = 165,
	[IdentifierExtensions.Identifier("Reward Strongboxes Level 3")]
	RewardStrongboxesLevel3 = 166,
	[IdentifierExtensions.Identifier("Show Dated Event Hours")]
	SHOW_DATED_EVENT_HOURS = 167,
	[IdentifierExtensions.Identifier("Show Weekly Event Hours")]
	SHOW_WEEKLY_EVENT_HOURS = 168,
	[IdentifierExtensions.Identifier("Scene Music")]
	SceneMusic = 169,
	[IdentifierExtensions.Identifier("Second Level Lock")]
	SecondLevelLock = 170,
	[IdentifierExtensions.Identifier("Shop Banner Bundle Color")]
	ShopBannerBundleColor = 171,
	[IdentifierExtensions.Identifier("Shop Banner Currency Color")]
	ShopBannerCurrencyColor = 172,
	[IdentifierExtensions.Identifier("Shop Banner Default Color")]
	ShopBannerDefaultColor = 173,
	[IdentifierExtensions.Identifier("Shop Banner Gear Color")]
	ShopBannerGearColor = 174,
	[IdentifierExtensions.Identifier("Shop Banner Pokerbox Color")]
	ShopBannerPokerboxColor = 175,
	[IdentifierExtensions.Identifier("Shop Banner Strongbox Color")]
	ShopBannerStrongboxColor = 176,
	[IdentifierExtensions.Identifier("Store Strongbox Reward Level 1")]
	StoreStrongboxRewardLevel1 = 177,
	[IdentifierExtensions.Identifier("Store Strongbox Reward Level 2")]
	StoreStrongboxRewardLevel2 = 178,
	[IdentifierExtensions.Identifier("Store Strongbox Reward Level 3")]
	StoreStrongboxRewardLevel3 = 179,
	[IdentifierExtensions.Identifier("Strongbox Countdown Speed Multiplier")]
	StrongboxCountdownSpeedMultiplier = 180,
	[IdentifierExtensions.Identifier("Strongbox Rarity Rare")]
	StrongboxRarityRare = 181,
	[IdentifierExtensions.Identifier("Target Kill Streak")]
	TargetKillStreak = 182,
	[IdentifierExtensions.Identifier("Twitter Website Identifier")]
	TwitterWebsiteIdentifier = 183,
	[IdentifierExtensions.Identifier("Wanted Kill Multipliers")]
	WantedKillMultipliers = 184,
	[IdentifierExtensions.Identifier("Wanted Kill Thresholds")]
	WantedKillThresholds = 185,
	[IdentifierExtensions.Identifier("Wanted Player Expiration")]
	WantedPlayerExpiration = 186,
	/// <summary>
	/// WarBox_MaxScore at 187 is the highest value; a member appended after it without a number
	/// would take 188, because implicit values follow the previous member.
	/// </summary>
	[IdentifierExtensions.Identifier("War Box Max Score")]
	WarBox_MaxScore = 187,

}
