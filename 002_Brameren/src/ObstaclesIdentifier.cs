using UnityEngine;

// To make this file "identifier compatible", you need to put the following line above the enum:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// And change those one entry you are going to put a unique id on to look like:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// CopperCreekAnte = 1,

public enum ObstaclesIdentifier : short
{
	/// <summary>
	/// No obstacle has the value 0, so an unassigned field matches none. Values are explicit and
	/// must be unique.
	/// </summary>
	[IdentifierExtensions.Identifier("Cactus")]
	Cactus = 1,
	[IdentifierExtensions.Identifier("Bones")]
	Bones = 2,
	[IdentifierExtensions.Identifier("SandRockSmall")]
	SandRockSmall = 3,
	[IdentifierExtensions.Identifier("RockLarge")]
	RockLarge = 4,
	/// <summary>
	/// The string is TreeStumpSmall while the member is TreestumpSmall with a lower-case s. Code
	/// must use the member spelling as written.
	/// </summary>
	[IdentifierExtensions.Identifier("TreeStumpSmall")]
	TreestumpSmall = 5,
	[IdentifierExtensions.Identifier("TreeLarge")]
	TreeLarge = 6,
	[IdentifierExtensions.Identifier("GenericBarrel")]
	GenericBarrel = 7,
	[IdentifierExtensions.Identifier("Crate")]
	Crate = 8,
	/// <summary>
	/// TreeStump at 9 and TreeStumpSmall at 5 are separate entries with separate strings.
	/// </summary>
	[IdentifierExtensions.Identifier("TreeStump")]
	TreeStump = 9,
	[IdentifierExtensions.Identifier("CannonHole")]
	CannonHole = 10,
	[IdentifierExtensions.Identifier("Tombstone")]
	Tombstone = 11,
	[IdentifierExtensions.Identifier("ForestRock")]
	ForestRock  = 12,
	[IdentifierExtensions.Identifier("WagonWheel")]
	WagonWheel  = 13,
	[IdentifierExtensions.Identifier("CoveredWagon")]
	CoveredWagon  = 14,
	[IdentifierExtensions.Identifier("SaloonTable")]
	SaloonTable  = 15,
	[IdentifierExtensions.Identifier("FeedingThrough")]
	FeedingThrough  = 16,
	[IdentifierExtensions.Identifier("Corpse")]
	Corpse  = 17,
	[IdentifierExtensions.Identifier("RiverRockSmall")]
	RiverRockSmall  = 18,
	[IdentifierExtensions.Identifier("Cannonballs")]
	Cannonballs  = 19,
	[IdentifierExtensions.Identifier("SaloonChair")]
	SaloonChair  = 20,
	[IdentifierExtensions.Identifier("SaloonBarrel")]
	SaloonBarrel  = 21,
	[IdentifierExtensions.Identifier("TownSign")]
	TownSign  = 22,
	/// <summary>
	/// Haybale is last at 23 and has no trailing comma. Add one before appending a new obstacle at
	/// 24.
	/// </summary>
	[IdentifierExtensions.Identifier("Haybale")]
	Haybale  = 23
}
