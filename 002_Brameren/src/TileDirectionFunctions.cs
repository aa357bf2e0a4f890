/*
 * Extension helpers for six tile directions: flipping to the opposite, rotating one step either
 * way around a fixed cycle, and picking a random diagonal. Any value outside the handled set
 * throws.
 */
using System;

public static class TileDirectionFunctions
{
	/// <summary>
	/// Flip equals three RotateLeft steps; for example Left goes to DownLeft, then DownRight, then
	/// Right.
	/// </summary>
	public static TileDirection Flip(this TileDirection tileDirection)
	{
		switch (tileDirection)
		{
			case TileDirection.Left:
				return TileDirection.Right;
			case TileDirection.Right:
				return TileDirection.Left;

			case TileDirection.DownRight:
				return TileDirection.UpLeft;
			case TileDirection.UpLeft:
				return TileDirection.DownRight;

			case TileDirection.UpRight:
				return TileDirection.DownLeft;
			case TileDirection.DownLeft:
				return TileDirection.UpRight;

			default:
				throw new Exception("I mean... this should never happen.");
		}
	}

	/// <summary>
	/// One step through the cycle Left, DownLeft, DownRight, Right, UpRight, UpLeft; six steps
	/// return the start.
	/// </summary>
	public static TileDirection RotateLeft(this TileDirection tileDirection)
	{
		switch (tileDirection)
		{
			case TileDirection.Left:
				return TileDirection.DownLeft;
			case TileDirection.DownLeft:
				return TileDirection.DownRight;
			case TileDirection.DownRight:
				return TileDirection.Right;
			case TileDirection.Right:
				return TileDirection.UpRight;
			case TileDirection.UpRight:
				return TileDirection.UpLeft;
			case TileDirection.UpLeft:
				return TileDirection.Left;

			default:
				throw new Exception("I mean... this should never happen.");
		}
	}

	/// <summary>
	/// Walks the same cycle backwards, so RotateRight undoes RotateLeft.
	/// </summary>
	public static TileDirection RotateRight(this TileDirection tileDirection)
	{
		switch (tileDirection)
		{
			case TileDirection.Left:
				return TileDirection.UpLeft;
			case TileDirection.UpLeft:
				return TileDirection.UpRight;
			case TileDirection.UpRight:
				return TileDirection.Right;
			case TileDirection.Right:
				return TileDirection.DownRight;
			case TileDirection.DownRight:
				return TileDirection.DownLeft;
			case TileDirection.DownLeft:
				return TileDirection.Left;

			default:
				throw new Exception("I mean... this should never happen.");
		}
	}

	/// <summary>
	/// Only the four diagonals can result, never Left or Right; a value from BPRandom.Next outside
	/// 1 to 4 throws.
	/// </summary>
	public static TileDirection GetRandomTileDirection()
	{
		int rand = BPRandom.Next(1, 5);

		switch (rand)
		{
			case 1:
				return TileDirection.UpLeft;
			case 2:
				return TileDirection.UpRight;
			case 3:
				return TileDirection.DownLeft;
			case 4:
				return TileDirection.DownRight;
		}

		throw new Exception("I mean... this should never happen.");
	}
}
