/// <summary>
/// Sudden-death variants, each stored as a short and tagged with a readable label; a zero value
/// names no variant.
/// </summary>
public enum SuddenDeathIdentifier : short {
	[IdentifierExtensions.Identifier("Dust Storm")] DustStorm = 1,
	[IdentifierExtensions.Identifier("Powder Kegs")] PowderKegs = 2,
	[IdentifierExtensions.Identifier("Wild Animals")] WildAnimals = 3
}
