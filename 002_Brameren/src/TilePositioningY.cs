
/// <summary>
/// Vertical placement kinds for a tile, valued 0 to 3 with readable labels; the default zero means
/// ClosedTop.
/// </summary>
public enum TilePositioningY { 
	[IdentifierExtensions.Identifier("Closed Top")] ClosedTop = 0, [IdentifierExtensions.Identifier("Closed Bottom")] ClosedBottom = 1, 
	[IdentifierExtensions.Identifier("Closed")] Closed = 2, [IdentifierExtensions.Identifier("Open")] Open = 3 
}
