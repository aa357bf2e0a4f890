using UnityEngine;

// To make this file "identifier compatible", you need to put the following line above the enum:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// And change those one entry you are going to put a unique id on to look like:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// CopperCreekAnte = 1,

public enum PeddlerEmotionState
{
	/// <summary>
	/// Suspicious is 0, so an unassigned field reads as Suspicious, not Neutral. Values are
	/// explicit.
	/// </summary>
	[IdentifierExtensions.Identifier("Suspicious")]
	Suspicious=0,
	[IdentifierExtensions.Identifier("Neutral")]
	Neutral=1,
	[IdentifierExtensions.Identifier("Happy")]
	Happy=2
}
