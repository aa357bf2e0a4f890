using System;

/// <summary>
/// Parsed pokerbox row: the days of the week the box is sold on (all days when empty).
/// </summary>
public class PokerboxRecord : DataSheetRecord<PokerboxRecordRaw, PokerboxIdentifier>
{
	public DayOfWeek[] availableDays;

	public PokerboxRecord(PokerboxRecordRaw recordRaw) : base(recordRaw)
	{
	}

	public override void ParseDataRaw(PokerboxRecordRaw recordRaw)
	{
		base.ParseDataRaw(recordRaw);
		string[] days = recordRaw.availabledays.Replace(" ", string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		availableDays = new DayOfWeek[days.Length];
		for (int i = 0; i < days.Length; i++)
		{
			availableDays[i] = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), days[i], true);
		}
	}
}

[Serializable]
public class PokerboxRecordRaw : DataSheetRecordRaw
{
	public string availabledays;
}
