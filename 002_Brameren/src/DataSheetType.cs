/*
 * Names the data sheets as an int enum whose members run 0 to 34 in declaration order, each tagged
 * with an upper-case, space-separated Identifier label. Labels do not always match member names
 * word for word: AilmentCategory carries "AILMENT CATEGORIES" and VisualRule carries "VISUAL
 * RULES".
 */
using IdentifierExtensions;

public enum DataSheetType 
{
	[Identifier("ACTION SETTINGS")]
	ActionSettings,
	[Identifier("ACTION RESULTS")]
	ActionResults,
	[Identifier("AILMENT CATEGORIES")]
	AilmentCategory,
	[Identifier("BUNDLE")]
	Bundle,
	[Identifier("CARD RARITY")]
	CardRarity,
	[Identifier("CLASS UPGRADE")]
	ClassUpgrade,
	[Identifier("DAILY QUEST")]
	DailyQuest,
	[Identifier("EXPLICIT STRONGBOX REWARDS")]
	ExplicitStrongboxRewards,
	[Identifier("FAME BOARD")]
	FameBoard,
	[Identifier("GAME EVENT")]
	GameEvent,
	[Identifier("GAME TIP")]
	GameTip,
	[Identifier("GEAR")]
	Gear,
	[Identifier("HAZARD")]
	Hazard,
	[Identifier("HELPER")]
	Helper,
	[Identifier("MAP")]
	Map,
	[Identifier("MAP SETTING")]
	MapSetting,
	[Identifier("MATCH ANTE")]
	MatchAnte,
	[Identifier("MATCH RULES")]
	MatchRules,
	[Identifier("OBSTACLES")]
	Obstacles,
	[Identifier("PLAYER CLASS")]
	PlayerClass,
	[Identifier("POKERBOX")]
	Pokerbox,
	[Identifier("POKER HANDS")]
	PokerHands,
	[Identifier("POKER HAND REWARDS")]
	PokerHandRewards,
	[Identifier("SETTINGS")]
	Settings,
	[Identifier("STRONGBOX")]
	Strongbox,
	[Identifier("STRONGBOX REWARDS")]
	StrongboxRewards,
	[Identifier("SUDDEN DEATH")]
	SuddenDeath,
	[Identifier("TOWN")]
	Town,
	[Identifier("TOWN TIERS")]
	TownTiers,
	[Identifier("TUTORIAL CHAPTERS")]
	TutorialChapters,
	[Identifier("TUTORIAL STEPS")]
	TutorialSteps,
	[Identifier("USER LEVEL")]
	UserLevel,
	[Identifier("VISUAL RULES")]
	VisualRule,
	/// <summary>
	/// MatchmakingPool and AdPlacement come after VisualRule rather than in alphabetical order,
	/// taking 33 and 34; a member inserted above them would renumber every later member.
	/// </summary>
	[Identifier("MATCHMAKING POOL")]
	MatchmakingPool,
	[Identifier("AD PLACEMENT")]
	AdPlacement
}
