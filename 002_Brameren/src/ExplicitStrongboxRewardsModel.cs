/*
 * Registers the explicit strongbox rewards sheet with the generic data sheet model by giving it
 * the record factory, sheet type and integer key; it adds no lookups of its own.
 */
using UnityEngine;

public class ExplicitStrongboxRewardsModel : DataSheetModel<ExplicitStrongboxRewardsRecord, ExplicitStrongboxRewardsRecordRaw, ExplicitStrongboxRewardsIdentifier>
{
    public ExplicitStrongboxRewardsModel() { }

    public override ExplicitStrongboxRewardsRecord CreateDataSheetRecordInstance(ExplicitStrongboxRewardsRecordRaw recordRaw)
    {
        return new ExplicitStrongboxRewardsRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.ExplicitStrongboxRewards;
    }

    protected override int IdentifierToInt(ExplicitStrongboxRewardsIdentifier identifier)
    {
        return (int)identifier;
    }
}
