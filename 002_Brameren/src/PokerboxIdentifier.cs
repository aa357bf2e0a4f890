using UnityEngine;

// To make this file "identifier compatible", you need to put the following line above the enum:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// And change those one entry you are going to put a unique id on to look like:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// CopperCreekAnte = 1,
public enum PokerboxIdentifier : short
{
	/// <summary>
	/// No box.
	/// </summary>
	[IdentifierExtensions.Identifier("None")]
	None = 0,
	/// <summary>
	/// The value 0 is None, so an unassigned field matches no box. The four suit boxes take 3 to
	/// 6, between Standard and Royal.
	/// </summary>
	[IdentifierExtensions.Identifier("Free")]
	Free = 1,
	[IdentifierExtensions.Identifier("Standard")]
	Standard = 2,
	[IdentifierExtensions.Identifier("SuitsHearts")]
	SuitsHearts = 3,
	[IdentifierExtensions.Identifier("SuitsDiamonds")]
	SuitsDiamonds = 4,
	[IdentifierExtensions.Identifier("SuitsClubs")]
	SuitsClubs = 5,
	[IdentifierExtensions.Identifier("SuitsSpades")]
	SuitsSpades = 6,
	[IdentifierExtensions.Identifier("Royal")]
	Royal = 7,
	[IdentifierExtensions.Identifier("WhiteUncommon")]
	WhiteUncommon = 8
}
