
/// <summary>
/// Six directions out of a tile, stored in one byte as values 0 to 5, each with a readable label;
/// the default zero is DownLeft, not an empty direction.
/// </summary>
public enum TileDirection : byte { 
	[IdentifierExtensions.Identifier("Down Left")] DownLeft = 0, [IdentifierExtensions.Identifier("Down right")] DownRight = 1,  
	[IdentifierExtensions.Identifier("Left")] Left = 2, [IdentifierExtensions.Identifier("Right")] Right = 3, 
	[IdentifierExtensions.Identifier("Up Left")] UpLeft = 4, [IdentifierExtensions.Identifier("Up Right")] UpRight = 5 
}
