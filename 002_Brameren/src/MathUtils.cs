using UnityEngine;

/// <summary>
/// static class MathUtils contast all common math funciton.
/// </summary>
public static class MathUtils
{
    /// <summary>
    /// One inch is exactly 2.54 cm, so 2 inches gives 5.08.
    /// </summary>
    public static float InchesToCentimeters(float inches) {
		return inches * 2.54f;
	}

	/// <summary>
	/// Inverse of InchesToCentimeters: 5.08 cm gives 2 inches.
	/// </summary>
	public static float CentimetersToInches(float centimeters) {
		return centimeters / 2.54f;
	}

	/// <summary>
    /// Returns the positive value of the current value
    /// </summary>
    public static float Positive(float value)
    {
        // Zero and negative zero take the else branch and come back unchanged in magnitude.
        if(value > 0)
        {
            return value;
        }
        else
        {
            return -value;
        }
    }

    /// <summary>
    /// Returns the positive value of the current value
    /// </summary>
    public static int Positive(int value)
    {
        // int.MinValue has no positive counterpart, so negating it in unchecked code returns
        // int.MinValue.
        if(value > 0)
        {
            return value;
        }
        else
        {
            return -value;
        }
    }

    /// <summary>
    /// Returns the positive value of the current value
    /// </summary>
    public static double Positive(double value)
    {
        if(value > 0)
        {
            return value;
        }
        else
        {
            return -value;
        }
    }

    /// <summary>
    /// Each axis is flipped on its own, so (-3, 4) becomes (3, 4).
    /// </summary>
    public static Vector2 Positive(Vector2 value) {
        if(value.x < 0) {
            value.x = -value.x;
        }
        if(value.y < 0) {
            value.y = -value.y;
        }
        return value;
    }

	/// <summary>
	/// Convert (0.0 - 1.0) chance value to (0 - 254) scale
	/// </summary>
	public static byte FloatToByteChanceValue(float value) {
		// The cast truncates, so 0.5 gives 127 and 1.0 gives 254; inputs outside 0..1 are not
		// clamped.
		return (byte)(value * 254);
	}
}
