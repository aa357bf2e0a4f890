/*
 * Holds per-category ailment display data: whether an indicator is shown, its colour as text, and
 * whether the category is deadly. AilmentCategoryRecord parses the raw text flags. Each of the
 * three model getters looks up the record for an identifier and returns one field.
 */
using System;
using UnityEngine;

public class AilmentCategoryModel: DataSheetModel<AilmentCategoryRecord, AilmentCategoryRecordRaw, AilmentCategoryIdentifier>
{
    public AilmentCategoryModel() : base()
    {
    }

    public override AilmentCategoryRecord CreateDataSheetRecordInstance(AilmentCategoryRecordRaw recordRaw)
    {
        return new AilmentCategoryRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.AilmentCategory;
    }

    protected override int IdentifierToInt(AilmentCategoryIdentifier identifier)
    {
        return (short)identifier;
    }

    public string GetIndicatorColor(AilmentCategoryIdentifier identifier)
    {
        AilmentCategoryRecord record = GetDataSheetRecord(identifier);
        return record.indicatorColor;
    }

    public bool ShouldShowIndicator(AilmentCategoryIdentifier identifier)
    {
        AilmentCategoryRecord record = GetDataSheetRecord(identifier);
        return record.showIndicator;
    }

    public bool IsDeadly(AilmentCategoryIdentifier identifier)
    {
        AilmentCategoryRecord record = GetDataSheetRecord(identifier);
        return record.deadly;
    }
}

public class AilmentCategoryRecord : DataSheetRecord<AilmentCategoryRecordRaw, AilmentCategoryIdentifier>
{
    public bool showIndicator;
    public bool deadly;
    public string indicatorColor;

    public AilmentCategoryRecord(AilmentCategoryRecordRaw recordRaw)
        : base(recordRaw)
    {
    }

    public override void ParseDataRaw(AilmentCategoryRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);

        // The colour is kept as raw text, and nothing here checks its format.
        indicatorColor = recordRaw.indicatorcolor;

        // Null and empty are checked first, so ToLowerInvariant is never called on null. The match
        // then ignores case: "TRUE" or "True" gives true, and anything else, such as "yes" or "1",
        // gives false.
        if ((!string.IsNullOrEmpty(recordRaw.deadly)) && 
            recordRaw.deadly.ToLowerInvariant().Equals("true")) {
            deadly = true;
        } else {
            deadly = false;
        }

        // Same null-safe, case-insensitive rule as deadly, so a missing value hides the indicator.
        if ((!string.IsNullOrEmpty(recordRaw.showindicator)) &&
            recordRaw.showindicator.ToLowerInvariant().Equals("true")) {
            showIndicator = true;
        } else {
            showIndicator = false;
        }
    }
}

[Serializable]
public class AilmentCategoryRecordRaw: DataSheetRecordRaw
{
    public string showindicator;
    public string deadly;
    public string indicatorcolor;
}
