/*
 * Names step kinds, which the file's own comments group into waiting, setup, action and helper
 * steps, and tags each with a text string through the Identifier attribute. Values are implicit,
 * with None at 0 and DuststormDirection last at 29, so position alone fixes each number.
 */
using System;

public enum StepType
{
	[IdentifierExtensions.Identifier ("None")]
	None = 0,

	// waiting steps
	[IdentifierExtensions.Identifier ("Wait For Turn")]
	WaitForTurn,
	[IdentifierExtensions.Identifier ("Wait For Round")]
	WaitForRound,
	/// <summary>
	/// WaitForMatch is 3 and carries the text "Wait For Game", so its member name and its string
	/// differ.
	/// </summary>
	[IdentifierExtensions.Identifier ("Wait For Game")]
	WaitForMatch,

	// setup steps
	[IdentifierExtensions.Identifier ("Create Map")]
	CreateMap,
	[IdentifierExtensions.Identifier ("Spawn Player")]
	SpawnPlayer,
	[IdentifierExtensions.Identifier ("Spawn Object")]
	SpawnObject,

	// action steps
	[IdentifierExtensions.Identifier ("Force Move Action")]
	ForceMoveAction,
	[IdentifierExtensions.Identifier ("Force Shoot Action")]
	ForceShootAction,
	[IdentifierExtensions.Identifier ("Force Reload Action")]
	ForceReloadAction,
	[IdentifierExtensions.Identifier ("Peddler")]
	Peddler,

	// helper steps
	[IdentifierExtensions.Identifier ("Composite Step")]
	CompositeStep,
	[IdentifierExtensions.Identifier ("Stop Game")]
	StopGame,
	[IdentifierExtensions.Identifier ("Wait For Phase")]
	WaitForPhase,

	/// <summary>
	/// DisableTimer is 14 and begins the members after the helper group. Inserting a step anywhere
	/// above shifts this and every later number by one, so any numbers already stored elsewhere
	/// would then name different steps.
	/// </summary>
	[IdentifierExtensions.Identifier ("Disable Timer")]
	DisableTimer,
	[IdentifierExtensions.Identifier ("Text")]
	Text,
	[IdentifierExtensions.Identifier ("Wait For Battle View")]
	WaitForBattleView,
	[IdentifierExtensions.Identifier ("Enter Name")]
	EnterName,
	[IdentifierExtensions.Identifier ("Adjust Ammo")]
	AdjustAmmo,
	[IdentifierExtensions.Identifier ("Change AI")]
	ChangeAI,
	[IdentifierExtensions.Identifier ("Button")]
	Button,
	[IdentifierExtensions.Identifier ("Wait For Character Reveal")]
	WaitForCharacterReveal,
	[IdentifierExtensions.Identifier ("Wait For Strongbox Reveal")]
	WaitForStrongboxReveal,
	[IdentifierExtensions.Identifier ("Wait For Promote")]
	WaitForPromote,
	[IdentifierExtensions.Identifier ("Prefab")]
	Prefab,
	[IdentifierExtensions.Identifier ("Confirm Action")]
	ConfirmAction,
	[IdentifierExtensions.Identifier ("Disable Action")]
	DisableAction,
	[IdentifierExtensions.Identifier ("Wait For Results")]
	WaitForResults,
	[IdentifierExtensions.Identifier ("Wait For Strongbox")]
	WaitForStrongbox,
	[IdentifierExtensions.Identifier("Duststorm Direction")]
	DuststormDirection
}
