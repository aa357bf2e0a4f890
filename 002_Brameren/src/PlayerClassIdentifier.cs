using UnityEngine;

// To make this file "identifier compatible", you need to put the following line above the enum:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// And change those one entry you are going to put a unique id on to look like:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// CopperCreekAnte = 1,

public enum PlayerClassIdentifier : short
{
	/// <summary>
	/// No class: an empty team slot or nothing chosen.
	/// </summary>
	[IdentifierExtensions.Identifier("None")]
	None = 0,
	#region Gunslingers
	//Gunslingers
	[IdentifierExtensions.Identifier("Bandit")]
	Bandit = 1,
	/// <summary>
	/// The value 0 is None, so an unassigned field matches no class.
	/// </summary>
	[IdentifierExtensions.Identifier("Outlaw")]
	Outlaw = 2,
	[IdentifierExtensions.Identifier("Marauder")]
	Marauder = 3,
	[IdentifierExtensions.Identifier("Pugilist")]
	Pugilist = 4,
	[IdentifierExtensions.Identifier("Drunkard")]
	Drunkard = 5,
	/// <summary>
	/// The numbering has gaps: 7, 16, 19 and 22 are unused. Do not assume consecutive values.
	/// </summary>
	[IdentifierExtensions.Identifier("Railroader")]
	Railroader = 6,

	//Super Hero deck 

	[IdentifierExtensions.Identifier("Sniper")]
	Sniper = 8,
	[IdentifierExtensions.Identifier("Desperado")]
	Desperado = 9,

	//Pathfindres

	[IdentifierExtensions.Identifier("Survivalist")]
	Survivalist = 10,
	/// <summary>
	/// Survivalist continues at 10 after Desperado at 9. Values are explicit, so grouping by
	/// comment does not affect them.
	/// </summary>
	[IdentifierExtensions.Identifier("Demolitionist")]
	Demolitionist = 11,
	[IdentifierExtensions.Identifier("Bomber")]
	Bomber = 12,
	[IdentifierExtensions.Identifier("Pyro")]
	Pyro = 13,
	[IdentifierExtensions.Identifier("Trapper")]
	Trapper = 14,
	[IdentifierExtensions.Identifier("Wrangler")]
	Wrangler = 15,

	[IdentifierExtensions.Identifier("Spy")]
	Spy = 17,
	[IdentifierExtensions.Identifier("Thief")]
	Thief = 18,

	[IdentifierExtensions.Identifier("Shaman")]
	Shaman = 20,
	[IdentifierExtensions.Identifier("Dancer")]
	Dancer = 21,

	[IdentifierExtensions.Identifier("Hermit")]
	Hermit = 23,
	[IdentifierExtensions.Identifier("Naturalist")]
	Naturalist = 24,
	[IdentifierExtensions.Identifier("Gravedigger")]
	Gravedigger = 25,
	[IdentifierExtensions.Identifier("Prospector")]
	Prospector = 26,
	[IdentifierExtensions.Identifier("Salesman")]
	Salesman = 27,
	/// <summary>
	/// Gambler at 28 is the last entry inside the region. Ghost sits apart at 100.
	/// </summary>
	[IdentifierExtensions.Identifier("Gambler")]
	Gambler = 28,
	#endregion
	
	//fantasy stuff
	[IdentifierExtensions.Identifier("Ghost")]
	Ghost = 100,
	[IdentifierExtensions.Identifier("GhostPerspective")]
	GhostPerspective = 101,
}
