/*
 * Parsed user level row: after the base parsing it copies the raw total XP requirement and parses
 * the raw town tier string into an identifier array.
 */
using IdentifierExtensions;

public class UserLevelRecord : DataSheetRecord<UserLevelRecordRaw, UserLevelIdentifier>
{
	public int totalXPRequired;
	public TownTiersIdentifier[] townTierUnlocks;

	public UserLevelRecord(UserLevelRecordRaw recordRaw) : base(recordRaw) {}

	public override void ParseDataRaw(UserLevelRecordRaw recordRaw)
	{
		base.ParseDataRaw(recordRaw);

		totalXPRequired = recordRaw.totalxpreq;

		EnumExtensions.TryParseStringToIdentifierCollection(recordRaw.towntierunlocks, out townTierUnlocks);
	}
}
