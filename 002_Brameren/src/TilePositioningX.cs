
/// <summary>
/// Horizontal placement kinds for a tile, valued 0 to 4 with readable labels; the default zero
/// means Right.
/// </summary>
public enum TilePositioningX { 
	[IdentifierExtensions.Identifier("Right")] Right = 0, [IdentifierExtensions.Identifier("Left")] Left = 1, 
	[IdentifierExtensions.Identifier("Thin")] Thin = 2, [IdentifierExtensions.Identifier("Thick")] Thick = 3,
	[IdentifierExtensions.Identifier("Open")] Open = 4
}
