using UnityEngine;

// To make this file "identifier compatible", you need to put the following line above the enum:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// And change those one entry you are going to put a unique id on to look like:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// CopperCreekAnte = 1,

public enum PhaseType
{
	/// <summary>
	/// Resolve is 0, the default.
	/// </summary>
	[IdentifierExtensions.Identifier("Resolve")]
	Resolve=0,
	[IdentifierExtensions.Identifier("Action")]
	Action=1,
	/// <summary>
	/// The identifier string has a space, Player Control, while the member name has none.
	/// </summary>
	[IdentifierExtensions.Identifier("Player Control")]
	PlayerControl=2
}
