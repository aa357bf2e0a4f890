using IdentifierExtensions;

/// <summary>
/// The rules a match's rule list can show; each reads one value of the match rules sheet.
/// </summary>
public enum VisualRuleIdentifier
{
	[Identifier("WinCondition")]
	WinCondition = 1,
	[Identifier("PlayerCount")]
	PlayerCount,
	[Identifier("TurnTimer")]
	TurnTimer,
	[Identifier("TiebreakerTimer")]
	TiebreakerTimer,
	[Identifier("SuddenDeathTimer")]
	SuddenDeathTimer,
	[Identifier("UseHelpers")]
	UseHelpers,
	[Identifier("UseHazards")]
	UseHazards,
	[Identifier("UseObstacles")]
	UseObstacles,
	[Identifier("UseSuddenDeath")]
	UseSuddenDeath,
	[Identifier("GhostsState")]
	GhostsState,
	[Identifier("UseSkillsActive")]
	UseSkillsActive,
	[Identifier("UseSkillsPassive")]
	UseSkillsPassive,
	[Identifier("UsePlayerGear")]
	UsePlayerGear
}
