
/// <summary>
/// Names each town tier, stored as a short and tagged with a text label on every member. None at 0
/// is the default when no tier is chosen. The values run without gaps from 1 to 16, so every number
/// in that range maps to exactly one named tier.
/// </summary>
public enum TownTiersIdentifier : short {
	/// <summary>
	/// No tier chosen.
	/// </summary>
	[IdentifierExtensions.Identifier("None")] None = 0,
	/// <summary>
	/// Named tiers 1 to 13 come before the three WildWest entries at 14 to 16.
	/// </summary>
	[IdentifierExtensions.Identifier("CopperCreek")] CopperCreek = 1, 
	[IdentifierExtensions.Identifier("IronMesa")] IronMesa = 2, 
	[IdentifierExtensions.Identifier("LeadDeadRiver")] LeadDeadRiver = 3, 
	[IdentifierExtensions.Identifier("TopazTrail")] TopazTrail = 4, 
	[IdentifierExtensions.Identifier("GarnetGorge")] GarnetGorge = 5, 
	[IdentifierExtensions.Identifier("PearlPass")] PearlPass = 6, 
	[IdentifierExtensions.Identifier("EmeraldBanks")] EmeraldBanks = 7, 
	[IdentifierExtensions.Identifier("SapphireSprings")] SapphireSprings = 8, 
	[IdentifierExtensions.Identifier("RubyRidge")] RubyRidge = 9, 
	[IdentifierExtensions.Identifier("SilverCity")] SilverCity = 10, 
	[IdentifierExtensions.Identifier("GoldenPoint")] GoldenPoint = 11, 
	[IdentifierExtensions.Identifier("DiamondBluff")] DiamondBluff = 12, 
	[IdentifierExtensions.Identifier("PlatinumPeak")] PlatinumPeak = 13, 
	[IdentifierExtensions.Identifier("WildWestI")] WildWestI = 14, 
	[IdentifierExtensions.Identifier("WildWestII")] WildWestII = 15, 
	[IdentifierExtensions.Identifier("WildWestIII")] WildWestIII = 16,
}
