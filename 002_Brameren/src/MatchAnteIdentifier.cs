using UnityEngine;

// To make this file "identifier compatible", you need to put the following line above the enum:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// And change those one entry you are going to put a unique id on to look like:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// CopperCreekAnte = 1,

public enum MatchAnteIdentifier : short
{
	/// <summary>
	/// No ante.
	/// </summary>
	[IdentifierExtensions.Identifier("None")]
	None = 0,
	/// <summary>
	/// The value 0 is None, so an unassigned field of this type matches no ante. The
	/// numbers are written out, so reordering entries leaves them unchanged, and each must fit in a
	/// short.
	/// </summary>
	[IdentifierExtensions.Identifier("CopperCreekAnte")]
	CopperCreekAnte = 1,
	[IdentifierExtensions.Identifier("IronMesaAnte")]
	IronMesaAnte = 2,
	[IdentifierExtensions.Identifier("LeadDeadRiverAnte")]
	LeadDeadRiverAnte = 3,
	[IdentifierExtensions.Identifier("TopazTrailAnte")]
	TopazTrailAnte = 4,
	[IdentifierExtensions.Identifier("GarnetGorgeAnte")]
	GarnetGorgeAnte = 5,
	[IdentifierExtensions.Identifier("PearlPassAnte")]
	PearlPassAnte = 6,
	[IdentifierExtensions.Identifier("EmeraldBanksAnte")]
	EmeraldBanksAnte = 7,
	[IdentifierExtensions.Identifier("SapphireSpringsAnte")]
	SapphireSpringsAnte = 8,
	[IdentifierExtensions.Identifier("RubyRidgeAnte")]
	RubyRidgeAnte = 9,
	[IdentifierExtensions.Identifier("SilverCityAnte")]
	SilverCityAnte = 10,
	[IdentifierExtensions.Identifier("GoldenPointAnte")]
	GoldenPointAnte = 11,
	[IdentifierExtensions.Identifier("DiamondBluffAnte")]
	DiamondBluffAnte = 12,
	[IdentifierExtensions.Identifier("PlatinumPeakAnte")]
	PlatinumPeakAnte = 13,
	[IdentifierExtensions.Identifier("WildWestIAnte")]
	WildWestIAnte = 14,
	[IdentifierExtensions.Identifier("WildWestIIAnte")]
	WildWestIIAnte = 15,
	[IdentifierExtensions.Identifier("WildWestIIIAnte")]
	WildWestIIIAnte = 16,
	/// <summary>
	/// From here the identifier string puts a hyphen before the number and the member name does
	/// not, so WeeklyEventGoldAnte-1 pairs with WeeklyEventGoldAnte1.
	/// </summary>
	[IdentifierExtensions.Identifier("WeeklyEventGoldAnte-1")]
	WeeklyEventGoldAnte1 = 17,
	[IdentifierExtensions.Identifier("WeeklyEventGoldAnte-2")]
	WeeklyEventGoldAnte2 = 18,
	[IdentifierExtensions.Identifier("WeeklyEventGoldAnte-3")]
	WeeklyEventGoldAnte3 = 19,
	[IdentifierExtensions.Identifier("WeeklyEventFameAnte-1")]
	WeeklyEventFameAnte1 = 20,
	[IdentifierExtensions.Identifier("WeeklyEventFameAnte-2")]
	WeeklyEventFameAnte2 = 21,
	[IdentifierExtensions.Identifier("WeeklyEventFameAnte-3")]
	WeeklyEventFameAnte3 = 22,
}
