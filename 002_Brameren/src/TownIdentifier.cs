
/// <summary>
/// Names each town, stored as a short and tagged with a text label on every member. None at 0 is
/// the default when no town is set. Members fall into groups such as Stars, Gold, gear, Strongbox,
/// Pokerbox and bundles, but the groups do not occupy contiguous number ranges. Because of this, a
/// numeric range check cannot pick out a whole group, so such code has to test each member it
/// needs.
/// </summary>
public enum TownIdentifier : short {
	/// <summary>
	/// No town.
	/// </summary>
	[IdentifierExtensions.Identifier("None")] None = 0,
	/// <summary>
	/// Stars1 to Stars6 take 1 to 6 in order, and Gold1 to Gold6 follow at 7 to 12, so Gold n
	/// equals Stars n plus 6; for example, Gold3 is 3 + 6 = 9.
	/// </summary>
	[IdentifierExtensions.Identifier("Stars1")] Stars1 = 1, 
	[IdentifierExtensions.Identifier("Stars2")] Stars2 = 2, 
	[IdentifierExtensions.Identifier("Stars3")] Stars3 = 3, 
	[IdentifierExtensions.Identifier("Stars4")] Stars4 = 4,
	[IdentifierExtensions.Identifier("Stars5")] Stars5 = 5, 
	[IdentifierExtensions.Identifier("Stars6")] Stars6 = 6,  
	[IdentifierExtensions.Identifier("Gold1")] Gold1 = 7, 
	[IdentifierExtensions.Identifier("Gold2")] Gold2 = 8, 
	[IdentifierExtensions.Identifier("Gold3")] Gold3 = 9, 
	[IdentifierExtensions.Identifier("Gold4")] Gold4 = 10, 
	[IdentifierExtensions.Identifier("Gold5")] Gold5 = 11, 
	[IdentifierExtensions.Identifier("Gold6")] Gold6 = 12,  
	/// <summary>
	/// Gear entries run from 13 to 20 here, then resume at 27, 28, 34 and 35 further down.
	/// </summary>
	[IdentifierExtensions.Identifier("GearBowieKnife")] GearBowieKnife = 13, 
	[IdentifierExtensions.Identifier("GearCigar")] GearCigar = 14, 
	[IdentifierExtensions.Identifier("GearSaw")] GearSaw = 15, 
	[IdentifierExtensions.Identifier("GearMeatSlab")] GearMeatSlab = 16,
	[IdentifierExtensions.Identifier("GearSaddle")] GearSaddle = 17, 
	[IdentifierExtensions.Identifier("GearFreshCarrot")] GearFreshCarrot = 18, 
	[IdentifierExtensions.Identifier("GearObstacleCostume")] GearObstacleCostume = 19, 
	[IdentifierExtensions.Identifier("GearSnareTrap")] GearSmellingSalts = 20,
	/// <summary>
	/// Strongbox1 to 3 take 21 to 23, and Pokerbox1 to 3 then take 24 to 26.
	/// </summary>
	[IdentifierExtensions.Identifier("Strongbox1")] Strongbox1 = 21, 
	[IdentifierExtensions.Identifier("Strongbox2")] Strongbox2 = 22, 
	[IdentifierExtensions.Identifier("Strongbox3")] Strongbox3 = 23,  
	[IdentifierExtensions.Identifier("Pokerbox1")] Pokerbox1  = 24, 
	[IdentifierExtensions.Identifier("Pokerbox2")] Pokerbox2 = 25, 
	[IdentifierExtensions.Identifier("Pokerbox3")] Pokerbox3 = 26,  
	[IdentifierExtensions.Identifier("GearCompass")] GearCompass = 27, 
	[IdentifierExtensions.Identifier("GearBrassKnuckles")] GearBrassKnuckles = 28, 
	/// <summary>
	/// Pokerbox4 to 6 continue the Pokerbox series at 29 to 31, after the two gear values 27 and
	/// 28.
	/// </summary>
	[IdentifierExtensions.Identifier("Pokerbox4")]  Pokerbox4 = 29, 
	[IdentifierExtensions.Identifier("Pokerbox5")] Pokerbox5 = 30, 
	[IdentifierExtensions.Identifier("Pokerbox6")] Pokerbox6 = 31, 
	/// <summary>
	/// The two bundle entries take 32 and 33, between the Pokerbox run and the last two gear
	/// values.
	/// </summary>
	[IdentifierExtensions.Identifier("HowdyBundle")]  HowdyBundle = 32, 
	[IdentifierExtensions.Identifier("HowdyBundlePromo")]  HowdyBundlePromo = 33,
	[IdentifierExtensions.Identifier("GearQuickDrawGloves")]  GearQuickDrawGloves = 34, 
	[IdentifierExtensions.Identifier("GearSnakeBiteKit")]  GearSnakeBiteKit = 35 
}
