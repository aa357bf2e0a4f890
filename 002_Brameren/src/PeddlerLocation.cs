using UnityEngine;

// To make this file "identifier compatible", you need to put the following line above the enum:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// And change those one entry you are going to put a unique id on to look like:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// CopperCreekAnte = 1,

public enum PeddlerLocation
{
	/// <summary>
	/// TopLeft is 0 and is the default. Values run from 0 to 3, with the top pair first and then
	/// the bottom pair.
	/// </summary>
	[IdentifierExtensions.Identifier("TopLeft")]
	TopLeft=0,
	[IdentifierExtensions.Identifier("TopRight")]
	TopRight=1,
	[IdentifierExtensions.Identifier("BottomLeft")]
	BottomLeft=2,
	[IdentifierExtensions.Identifier("BottomRight")]
	BottomRight=3
}
