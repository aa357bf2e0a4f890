using UnityEngine;

// To make this file "identifier compatible", you need to put the following line above the enum:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// And change those one entry you are going to put a unique id on to look like:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// CopperCreekAnte = 1,

public enum PokerHandsIdentifier : short
{
	/// <summary>
	/// Values 1 to 8 follow the usual poker ranking from OnePair up to StraightFlush. No hand has
	/// the value 0. PokerHandRewardsIdentifier uses these numbers as its thousands part.
	/// </summary>
	[IdentifierExtensions.Identifier("OnePair")]
	OnePair=1,
	[IdentifierExtensions.Identifier("TwoPair")]
	TwoPair=2,
	[IdentifierExtensions.Identifier("ThreeOfAKind")]
	ThreeOfAKind=3,
	[IdentifierExtensions.Identifier("Straight")]
	Straight=4,
	[IdentifierExtensions.Identifier("Flush")]
	Flush=5,
	[IdentifierExtensions.Identifier("FullHouse")]
	FullHouse=6,
	[IdentifierExtensions.Identifier("FourOfAKind")]
	FourOfAKind=7,
	[IdentifierExtensions.Identifier("StraightFlush")]
	StraightFlush=8
}
