/*
 * Serializable raw user level row: total XP requirement and unparsed town tier unlock text.
 */
using System;

[Serializable]
public class UserLevelRecordRaw : DataSheetRecordRaw
{
	public int totalxpreq;
	public string towntierunlocks;
}
