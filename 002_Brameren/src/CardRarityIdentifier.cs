using IdentifierExtensions;

/// <summary>
/// Short-backed and starting at 1: Common is 1 and Legendary is 5, so 0 matches none.
/// </summary>
public enum CardRarityIdentifier : short
{
	/// <summary>
	/// No rarity; CardRarityModel leaves it out of its rarity list.
	/// </summary>
	[Identifier("None")]
	None = 0,
	[Identifier("Common")]
	Common = 1, 
	[Identifier("Uncommon")]
	Uncommon, 
	[Identifier("Rare")]
	Rare, 
	[Identifier("Epic")]
	Epic, 
	[Identifier("Legendary")]
	Legendary
}
