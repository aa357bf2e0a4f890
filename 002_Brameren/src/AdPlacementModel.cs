/*
 * Maps each AdPlacementIdentifier to an ad placement string and an on/off flag read from its
 * data-sheet row. Each getter looks up the record and returns one field.
 */
using System;

public class AdPlacementModel: DataSheetModel<AdPlacementRecord, AdPlacementRecordRaw, AdPlacementIdentifier>
{
    public AdPlacementModel() : base()
    {
    }

    public override AdPlacementRecord CreateDataSheetRecordInstance(AdPlacementRecordRaw recordRaw)
    {
        return new AdPlacementRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.AdPlacement;
    }

    /// <summary>
    /// The cast goes through short, so an identifier value outside the 16-bit range would wrap
    /// before widening to int.
    /// </summary>
    protected override int IdentifierToInt(AdPlacementIdentifier identifier)
    {
        return (short)identifier;
    }

    public string GetAdPlacement(AdPlacementIdentifier identifier)
    {
        AdPlacementRecord record = GetDataSheetRecord(identifier);
        return record.adPlacement;
    }

    public bool GetAdStatus(AdPlacementIdentifier identifier)
    {
        AdPlacementRecord record = GetDataSheetRecord(identifier);
        return record.status;
    }
}

public class AdPlacementRecord : DataSheetRecord<AdPlacementRecordRaw, AdPlacementIdentifier>
{
    public string adPlacement;
    public bool status;

    public AdPlacementRecord(AdPlacementRecordRaw recordRaw)
        : base(recordRaw)
    {
    }

    public override void ParseDataRaw(AdPlacementRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);

        adPlacement = recordRaw.adplacement;
        // The match on "on" ignores case, so "ON" or "On" gives true and any other text gives
        // false. A null status throws when ToLowerInvariant is called.
        status = recordRaw.status.ToLowerInvariant().Equals("on");
    }
}

[Serializable]
public class AdPlacementRecordRaw: DataSheetRecordRaw
{
    public string adplacement;
    public string status;
}
