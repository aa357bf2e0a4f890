using UnityEngine;

// To make this file "identifier compatible", you need to put the following line above the enum:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// And change those one entry you are going to put a unique id on to look like:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// CopperCreekAnte = 1,

public enum PlayerSelectableCellType
{
	/// <summary>
	/// The banner types take 0 and 1 and the player types 2 to 4. Values are explicit, so
	/// reordering leaves them unchanged.
	/// </summary>
	BannerOnline=0,
	BannerOffline=1,
	PlayerOnline=2,
	PlayerOffline=3,
	PlayerInvite=4
}
