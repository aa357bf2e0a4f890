/*
 * Converts enum values to and from boxed values of their underlying integer type, and declares an
 * empty property attribute marker.
 */
using System;
using UnityEngine;

public static class EnumAux
{
	public static object ToBits<T>(this T v) where T : struct, IConvertible
	{
		return Convert.ChangeType(v, Enum.GetUnderlyingType(typeof(T)));
	}

	public static T FromBits<T>(this object v) where T : struct, IConvertible
	{
		return typeof(T).IsEnum ? (T)Enum.ToObject(typeof(T), v) : (T)Convert.ChangeType(v, typeof(T));
	}
}

public class EnumFlagsAttribute : PropertyAttribute
{
}
