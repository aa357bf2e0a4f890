/// <summary>
/// Loads bundle rows, and through GetRecord finds a bundle by identifier among active bundles only.
/// It scans every record in turn, skips any whose isActive is false, and returns the first match.
/// It returns null when no active record has that identifier, so an inactive bundle looks the same
/// to callers as a missing one.
/// </summary>
public class BundleModel: DataSheetModel<BundleRecord, BundleRecordRaw, BundleIdentifier>
{
    public BundleModel() : base()
    {
    }

    public override BundleRecord CreateDataSheetRecordInstance(BundleRecordRaw recordRaw)
    {
        return new BundleRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.Bundle;
    }

    protected override int IdentifierToInt(BundleIdentifier identifier)
    {
        return (short)identifier;
    }

    public BundleRecord GetRecord(BundleIdentifier identifier)
    {
        foreach (BundleRecord record in dataSheetRecords.Values)
        {
            // Skip if it's not an active bundle
            if (!record.isActive)
            {
                continue;
            }

            if (record.identifier == identifier)
            {
                return record;
            }
        }

        return null;
    }
}
