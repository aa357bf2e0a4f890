using System;

/// <summary>
/// Formats a count of seconds left for timers. Negative values show as zero, and parts of a
/// second count as a whole second, so a countdown shows 0 only when it is over.
/// </summary>
public static class TimeToStringUtil
{
	private static long WholeSeconds(float seconds)
	{
		return seconds <= 0f ? 0 : (long)Math.Ceiling(seconds);
	}

	/// <summary>
	/// "MM:SS"; the minutes are not wrapped into hours.
	/// </summary>
	public static string SecondsToStringMMSS(float seconds)
	{
		long total = WholeSeconds(seconds);
		return string.Format("{0:00}:{1:00}", total / 60, total % 60);
	}

	/// <summary>
	/// "HHh MMm"; the hours are not wrapped into days.
	/// </summary>
	public static string SecondsToStringHHh_MMm(float seconds)
	{
		long total = WholeSeconds(seconds);
		return string.Format("{0:00}h {1:00}m", total / 3600, total % 3600 / 60);
	}

	/// <summary>
	/// Days, hours, minutes and seconds, starting at the largest unit that is not zero
	/// ("2d 5h 0m 12s", "3m 4s", "9s"); with twoUnitsOnly only the first two of them ("2d 5h").
	/// </summary>
	public static string SecondsToStringDynamic(float seconds, bool twoUnitsOnly = false)
	{
		long total = WholeSeconds(seconds);
		long[] values = { total / 86400, total % 86400 / 3600, total % 3600 / 60, total % 60 };
		string[] units = { "d", "h", "m", "s" };
		int first = 0;
		while (first < values.Length - 1 && values[first] == 0)
		{
			first++;
		}
		int last = twoUnitsOnly ? Math.Min(first + 1, values.Length - 1) : values.Length - 1;
		string text = string.Empty;
		for (int i = first; i <= last; i++)
		{
			text += (i > first ? " " : string.Empty) + values[i] + units[i];
		}
		return text;
	}
}
