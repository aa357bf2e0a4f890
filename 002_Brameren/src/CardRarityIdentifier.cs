using IdentifierExtensions;

/// <summary>
/// Short-backed: Common is 1 and Legendary is 5, and 0 is None.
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
