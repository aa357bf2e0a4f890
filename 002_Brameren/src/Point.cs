/*
 * Integer 2D point with component-wise addition and subtraction and equality on both coordinates.
 */
using System;

public struct Point
{
    public int x;
    public int y;
    public Point(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public static Point operator +(Point p1, Point p2)
    {
        return new Point(p1.x + p2.x, p1.y + p2.y);
    }

    public static Point operator -(Point p1, Point p2)
    {
        return new Point(p1.x - p2.x, p1.y - p2.y);
    }

    /// <summary>
    /// Equal only when both coordinates match: (1, 2) == (1, 3) is false.
    /// </summary>
    public static bool operator ==(Point p1, Point p2)
    {
        if (p1.x != p2.x) return false;
        if (p1.y != p2.y) return false;
        return true;
    }

    public static bool operator !=(Point p1, Point p2)
    {
        return !(p1 == p2);
    }

    public override string ToString()
    {
        // Formats as "x, y", so new Point(3, -1) prints "3, -1".
        return x.ToString() + ", " + y.ToString();
    }

	public override int GetHashCode() {
		return base.GetHashCode();
	}

	public override bool Equals(object obj) {
		return base.Equals(obj);
	}
}
