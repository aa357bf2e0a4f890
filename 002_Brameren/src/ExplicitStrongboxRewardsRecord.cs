/*
 * Record for the explicit strongbox rewards sheet that adds no fields; parsing is left wholly to
 * the base record.
 */
using UnityEngine;

public class ExplicitStrongboxRewardsRecord : DataSheetRecord<ExplicitStrongboxRewardsRecordRaw, ExplicitStrongboxRewardsIdentifier>
{
    public ExplicitStrongboxRewardsRecord(ExplicitStrongboxRewardsRecordRaw recordRaw) : base(recordRaw) { }

    public override void ParseDataRaw(ExplicitStrongboxRewardsRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);
    }
}
