using UnityEngine;

// To make this file "identifier compatible", you need to put the following line above the enum:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// And change those one entry you are going to put a unique id on to look like:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// CopperCreekAnte = 1,

public enum ParticleType
{
	/// <summary>
	/// Saw is 0, so an unset field reads as Saw. This enum is int-backed, unlike the short
	/// identifier enums.
	/// </summary>
	[IdentifierExtensions.Identifier("Saw")]
	Saw=0,
	[IdentifierExtensions.Identifier("ActiveSkill")]
	ActiveSkill=1,
	[IdentifierExtensions.Identifier("PassiveSkill")]
	PassiveSkill = 2
}
