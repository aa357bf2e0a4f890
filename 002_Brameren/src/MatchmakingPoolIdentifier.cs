using UnityEngine;

// To make this file "identifier compatible", you need to put the following line above the enum:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// And change those one entry you are going to put a unique id on to look like:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// CopperCreekAnte = 1,

public enum MatchmakingPoolIdentifier : short
{
	/// <summary>
	/// No pool has the value 0. Pools are numbered explicitly.
	/// </summary>
	[IdentifierExtensions.Identifier("NewPlayersOne")]
	NewPlayersOne = 1,
	[IdentifierExtensions.Identifier("NewPlayersTwo")]
	NewPlayersTwo = 2,
	/// <summary>
	/// Any sits apart at 1000, so new pools can take 3 upward without colliding with it.
	/// </summary>
	[IdentifierExtensions.Identifier("Any")]
	Any = 1000
}
