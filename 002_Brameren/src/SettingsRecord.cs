/// <summary>
/// Data-sheet row for one setting, keeping the sheet's raw text in settingsValue once the base
/// class has parsed the shared fields.
/// </summary>
public class SettingsRecord : DataSheetRecord<SettingsRecordRaw, SettingsIdentifier>
{
	public string settingsValue;

	public SettingsRecord(SettingsRecordRaw recordRaw) : base(recordRaw)
	{
	}

	public override void ParseDataRaw(SettingsRecordRaw recordRaw)
	{
		base.ParseDataRaw(recordRaw);
		settingsValue = recordRaw.settingsvalue;
	}
}

[System.Serializable]
public class SettingsRecordRaw : DataSheetRecordRaw
{
	public string settingsvalue;
}
