/*
 * Parses a priority string, after trimming spaces and upper-casing, into a Priority; unknown text
 * logs a warning and yields MediumShoot, as do N/A and NORMAL.
 */
using System;
using UnityEngine;

public static class PriorityEnum
{
	public static Priority FromString(string val)
	{
		val = val.Trim(' ').ToUpper();
		switch (val)
		{
			default:
				Debug.LogWarning("Priority not properly set. Defaulting to medium speed.");
				return Priority.MediumShoot;
			case "N/A":
				return Priority.MediumShoot;
			case "SLOW":
				return Priority.SlowShoot;
			case "NORMAL":
				return Priority.MediumShoot;
			case "FAST":
				return Priority.FastShoot;
		}
	}
}
