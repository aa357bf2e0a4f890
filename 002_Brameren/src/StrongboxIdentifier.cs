/// <summary>
/// Stored as short: War is 1 and Gacha is 18, and 0 is None.
/// </summary>
public enum StrongboxIdentifier : short
{
	/// <summary>
	/// No box.
	/// </summary>
	[IdentifierExtensions.Identifier ("None")]
	None = 0,
	/// <summary>
	/// Members after War have no explicit numbers, so each counts up by one from here: Wooden 2,
	/// Copper 3, and so on through GrandPrize 12.
	/// </summary>
	[IdentifierExtensions.Identifier ("War")]
	War = 1,
	[IdentifierExtensions.Identifier ("Wooden")]
	Wooden,
	[IdentifierExtensions.Identifier ("Copper")]
	Copper,
	[IdentifierExtensions.Identifier ("Steel")]
	Steel,
	[IdentifierExtensions.Identifier ("Iron")]
	Iron,
	[IdentifierExtensions.Identifier ("Epic")]
	Epic,
	[IdentifierExtensions.Identifier ("Titanium")]
	Titanium,
	[IdentifierExtensions.Identifier ("Legendary")]
	Legendary,
	[IdentifierExtensions.Identifier ("BonusPrize")]
	BonusPrize,
	[IdentifierExtensions.Identifier ("StoreBox")]
	StoreBox,
	[IdentifierExtensions.Identifier ("Tutorial")]
	Tutorial,
	[IdentifierExtensions.Identifier ("GrandPrize")]
	GrandPrize,
	/// <summary>
	/// Explicit1 through Explicit5 take the values 13 through 17.
	/// </summary>
	[IdentifierExtensions.Identifier ("Explicit1")]
	Explicit1,
	[IdentifierExtensions.Identifier ("Explicit2")]
	Explicit2,
	[IdentifierExtensions.Identifier ("Explicit3")]
	Explicit3,
	[IdentifierExtensions.Identifier ("Explicit4")]
	Explicit4,
	[IdentifierExtensions.Identifier ("Explicit5")]
	Explicit5,
	[IdentifierExtensions.Identifier ("Gacha")]
	Gacha,
	/// <summary>
	/// CommonGadgetry follows Gacha and is 19, the highest value, far inside the short range.
	/// Inserting a member anywhere above would move both Gacha and CommonGadgetry off their current
	/// numbers.
	/// </summary>
	[IdentifierExtensions.Identifier ("CommonGadgetry")]
	CommonGadgetry
}
