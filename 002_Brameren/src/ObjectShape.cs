using UnityEngine;

// To make this file "identifier compatible", you need to put the following line above the enum:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// And change those one entry you are going to put a unique id on to look like:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// CopperCreekAnte = 1,

public enum ObjectShape : int
{
	/// <summary>
	/// Default is 0, so an unset field reads as Default. Values are explicit, and the enum is
	/// int-backed, unlike the short-backed identifier enums.
	/// </summary>
	[IdentifierExtensions.Identifier("Default")]
	Default = 0,
	/// <summary>
	/// The two Any shapes take 1 and 2, ahead of the directional shapes at 3 to 7.
	/// </summary>
	[IdentifierExtensions.Identifier("TriangleAny")]
	TriangleAny = 1,
	[IdentifierExtensions.Identifier("LineAny")]
	LineAny = 2,
	[IdentifierExtensions.Identifier("TriangleUp")]
	TriangleUp = 3,
	[IdentifierExtensions.Identifier("TriangleDown")]
	TriangleDown = 4,
	[IdentifierExtensions.Identifier("LineHorizontal")]
	LineHorizontal = 5,
	[IdentifierExtensions.Identifier("LineLeft")]
	LineLeft = 6,
	[IdentifierExtensions.Identifier("LineRight")]
	LineRight = 7,
	[IdentifierExtensions.Identifier("Tile")]
	Tile = 8,
}
