/// <summary>
/// Moveable heights for Tile.IsBlocking: a walker is blocked by any object whose blocking height
/// is 1 or more, and passes objects of height 0 such as traps.
/// </summary>
public static class MovementType
{
	public const int Walking = 1;
}
