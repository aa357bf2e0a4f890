using UnityEngine;

// To make this file "identifier compatible", you need to put the following line above the enum:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// And change those one entry you are going to put a unique id on to look like:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// CopperCreekAnte = 1,

public enum PlayModeType
{
	/// <summary>
	/// None is -1, so the default 0 is StandOff rather than None.
	/// </summary>
	None=-1,
	StandOff=0,
	Survival=1
}
