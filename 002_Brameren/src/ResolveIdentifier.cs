/// <summary>
/// Lists 25 named kinds, from GunTargetSpot at 1 up to MeatSlab at 25, each tagged with an
/// Identifier string equal to its member name. Starting at 1 leaves 0 unnamed, so
/// default(ResolveIdentifier) matches no member.
/// </summary>
public enum ResolveIdentifier
{
	[IdentifierExtensions.Identifier ("GunTargetSpot")]
	GunTargetSpot = 1,
	[IdentifierExtensions.Identifier ("BearTrap")]
	BearTrap,
	[IdentifierExtensions.Identifier ("DustStorm")]
	DustStorm,
	[IdentifierExtensions.Identifier ("RattlesnakeBite")]
	RattlesnakeBite,
	[IdentifierExtensions.Identifier ("TNT")]
	TNT,
	[IdentifierExtensions.Identifier ("Explosive")]
	Explosive,
	[IdentifierExtensions.Identifier ("SpearAttack")]
	SpearAttack,
	[IdentifierExtensions.Identifier ("Arrow")]
	Arrow,
	[IdentifierExtensions.Identifier ("Punch")]
	Punch,
	[IdentifierExtensions.Identifier ("Shove")]
	Shove,
	[IdentifierExtensions.Identifier ("PowderKeg")]
	PowderKeg,
	[IdentifierExtensions.Identifier ("Noise")]
	Noise,
	[IdentifierExtensions.Identifier ("ShotgunTargetSpot")]
	ShotgunTargetSpot,
	[IdentifierExtensions.Identifier ("SleepingSpores")]
	SleepingSpores,
	[IdentifierExtensions.Identifier ("GhostSpawner")]
	GhostSpawner,
	[IdentifierExtensions.Identifier ("Spear")]
	Spear,
	[IdentifierExtensions.Identifier ("Intimidate")]
	Intimidate,
	[IdentifierExtensions.Identifier ("Fire")]
	Fire,
	[IdentifierExtensions.Identifier ("Cigar")]
	Cigar,
	[IdentifierExtensions.Identifier ("Mine")]
	Mine,
	[IdentifierExtensions.Identifier ("Knife")]
	Knife,
	[IdentifierExtensions.Identifier ("Swindle")]
	Swindle,
	[IdentifierExtensions.Identifier ("Saw")]
	Saw,
	[IdentifierExtensions.Identifier ("SnareTrap")]
	SnareTrap,
	/// <summary>
	/// MeatSlab is 25; a member appended after it without a number would take 26, while one
	/// inserted higher up renumbers every member below it.
	/// </summary>
	[IdentifierExtensions.Identifier ("MeatSlab")]
	MeatSlab,
}
