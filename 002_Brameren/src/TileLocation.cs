/*
 * Board coordinate held as two shorts, parsed from a dotted string or given directly.
 */
using UnityEngine;

public struct TileLocation
{
	public short x;

	public short y;

	public TileLocation(short x, short y)
	{
		this.x = x;
		this.y = y;
	}

	/// <summary>
	/// The string needs a dot, e.g. "3.7" gives x 3 and y 7; a part that fails to parse is logged
	/// and left 0.
	/// </summary>
	public TileLocation(string tileLocation)
	{
		string[] array = tileLocation.Split('.');
		if (!short.TryParse(array[0], out x))
		{
			Debug.Log((object)("Couldn't parse X from tilelocation string properly: " + tileLocation));
		}
		if (!short.TryParse(array[1], out y))
		{
			Debug.Log((object)("Couldn't parse Y from tilelocation string properly: " + tileLocation));
		}
	}

	/// <summary>
	/// Example: x 3, y 7 prints "[3, 7]".
	/// </summary>
	public override string ToString()
	{
		return $"[{x}, {y}]";
	}

	/// <summary>
	/// Equal only when both coordinates match.
	/// </summary>
	public bool Equals(TileLocation other)
	{
		if (x == other.x)
		{
			return y == other.y;
		}
		return false;
	}
}
