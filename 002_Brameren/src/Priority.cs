using UnityEngine;

// To make this file "identifier compatible", you need to put the following line above the enum:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// And change those one entry you are going to put a unique id on to look like:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// CopperCreekAnte = 1,

public enum Priority : byte
{
	/// <summary>
	/// Values are explicit and contiguous from 0 to 15 in a byte. Inserting a step between two
	/// entries means renumbering every entry after it, or it will share a value.
	/// </summary>
	Special_HorseMounted = 0,
	Move = 1,
	LateMove = 2,
	Ability = 3,
	FastShoot = 4,
	MediumFastShoot = 5,
	MediumShoot = 6,
	SlowShoot = 7,
	Reload = 8,
	SuddenDeathSpecials = 9,
	SuddenDeath = 10,
	AilmentsEarly = 11,
	AilmentsLate = 12,
	GhostSpawn = 13,
	PlayerSpawn = 14,
	EndRound = 15
}
