using System;

/// <summary>
/// Wraps the pokerbox sheet: which boxes the store sells today.
/// </summary>
public class PokerboxModel : DataSheetModel<PokerboxRecord, PokerboxRecordRaw, PokerboxIdentifier>
{
	public override PokerboxRecord CreateDataSheetRecordInstance(PokerboxRecordRaw recordRaw)
	{
		return new PokerboxRecord(recordRaw);
	}

	public override DataSheetType GetDataSheetType()
	{
		return DataSheetType.Pokerbox;
	}

	protected override int IdentifierToInt(PokerboxIdentifier identifier)
	{
		return (short)identifier;
	}

	/// <summary>
	/// By the server's clock (UTC). A box with no row is never sold.
	/// </summary>
	public bool IsAvailableToday(PokerboxIdentifier identifier)
	{
		PokerboxRecord record = GetDataSheetRecord(identifier);
		if (record == null)
		{
			return false;
		}
		return record.availableDays.Length == 0 || Array.IndexOf(record.availableDays, Brameren.TimeHelper.nowDT.DayOfWeek) >= 0;
	}

	/// <summary>
	/// Translates the key "pokerbox_<name>_guaranteed".
	/// </summary>
	public string GetGuarenteedText(PokerboxIdentifier identifier)
	{
		string key = string.Format("pokerbox_{0}_guaranteed", identifier.ToString().ToLowerInvariant());
		return TSLocalization.GetTranslation(key, false, true);
	}
}
