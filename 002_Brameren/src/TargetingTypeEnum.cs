/*
 * Parses a trimmed, upper-cased string into a TargetingType; N/A gives NotSet, while unrecognised
 * text silently defaults to Point with no warning.
 */
using System;
using UnityEngine;

public static class TargetingTypeEnum
{
	public static TargetingType FromString(string val)
	{
		val = val.Trim(' ').ToUpper();
		switch (val)
		{
			default:
				return TargetingType.Point;
			case "N/A":
				return TargetingType.NotSet;
			case "POINT":
				return TargetingType.Point;
			case "PIERCE":
				return TargetingType.Pierce;
			case "ARC":
				return TargetingType.Arc;
			case "PRIORITY":
				return TargetingType.Priority;
		}
	}
}
