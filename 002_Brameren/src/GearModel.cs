/*
 * Answers gear queries against the model's loaded gear records. Each getter fetches the GearRecord
 * for an identifier through GetDataSheetRecord and returns one of its fields, or a small value
 * built from them. CreateDataSheetRecordInstance turns a GearRecordRaw row into a GearRecord, and
 * GetDataSheetType tags this model as the gear sheet. Several getters return a neutral value such
 * as 0, false, an empty array or white when the lookup yields null. The selection list keeps only
 * records whose available flag was set while parsing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GearModel : DataSheetModel<GearRecord, GearRecordRaw, GearIdentifier>
{
    public const int GEAR_SELECT_TOTAL = 5;

    public GearModel()
    {

    }
    public override GearRecord CreateDataSheetRecordInstance(GearRecordRaw recordRaw)
    {
        return new GearRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.Gear;
    }
    /// <summary>
    /// The enum is narrowed to a 16-bit value and then widened back to int, so identifier values
    /// are expected to fit in a short.
    /// </summary>
    protected override int IdentifierToInt(GearIdentifier identifier)
    {
        return (short)identifier;
    }

    public List<GearIdentifier> GetGearsList()
    {
        List<GearIdentifier> gearIdentifierValues = new List<GearIdentifier>();
        // Identifiers come out in the order the record collection enumerates them. Rows whose
        // available column did not read "true" are skipped, and with no available rows the list is
        // empty.
        foreach (GearRecord rec in this.dataSheetRecords.Values)
        {
            if (!rec.available) continue;
            gearIdentifierValues.Add(rec.identifier);
        }

        return gearIdentifierValues;
    }

    public int GetGearAmmo(GearIdentifier identifier)
    {
        GearRecord rec = GetDataSheetRecord(identifier);
        if (rec == null) return 0;
        return rec.uses;
    }

    public GearDurability GetGearDurability(GearIdentifier identifier)
    {
        GearRecord rec = GetDataSheetRecord(identifier);
        return rec.durability;
    }


    public int GetCooldownForId(GearIdentifier identifier)
    {
        GearRecord rec = GetDataSheetRecord(identifier);
        if (rec == null) return 0;

        return rec.cooldown;
    }

    public PlayerClassIdentifier[] GetNonCompatibleClasses(GearIdentifier identifier)
    {
        GearRecord rec = GetDataSheetRecord(identifier);
        // A fresh empty array stands in for a missing record, so callers can loop over the result
        // without checking for null.
        if (rec == null) return new PlayerClassIdentifier[0];

        // Returns the record's own array reference, so a caller that edits it changes what every
        // later lookup sees.
        return rec.nonCompatibleClasses;
    }

    public bool IsGearCompatibleWithClass(GearIdentifier gearIdentifier, PlayerClassIdentifier classIdentifier)
    {
        GearRecord rec = GetDataSheetRecord(gearIdentifier);
        if (rec == null) return false;

        // Gear counts as compatible unless the class appears in the exclusion list. An empty list
        // makes the gear usable by every class, while a missing record counts as incompatible.
        for (int index = 0; index < rec.nonCompatibleClasses.Length; index++)
        {
            if (rec.nonCompatibleClasses[index] == classIdentifier)
            {
                return false;
            }
        }

        return true;
    }

    public int GetGearSize(GearIdentifier identifier)
    {
        var record = GetDataSheetRecord(identifier);
        if (record == null) return 0;
        return record.slots;
    }

    public GearStats GetGearStats(GearIdentifier identifier)
    {
        GearRecord rec = GetDataSheetRecord(identifier);
        // Minimum range is fixed at 1 here. Only the maximum range, the targetable height, the
        // targeting type and the target value come from the sheet.
        GearStats gearStats = new GearStats
        {
            targetableRange = rec.targetableHeight,
            minRange = 1,
            maxRange = rec.range,
            targetingType = rec.targetingType,
            target = rec.target
        };
        return gearStats;
    }

    public GearRecord GetGearRecord(GearIdentifier identifier)
    {
        return GetDataSheetRecord(identifier);
    }

    public Color GetGearRarityColor(GearIdentifier identifier)
    {
        GearRecord rec = GetDataSheetRecord(identifier);
        if (rec == null) return Color.white;
        // The rarity colour is delegated to the card rarity model, so gear uses the same colour
        // per rarity as cards.
        return DataManager.CardRarityModel.GetRarityColor(rec.rarity);
    }

    public string GetGearName(GearIdentifier identifier)
    {
        // Builds a localisation key, not display text. The identifier's name is lower-cased, so an
        // identifier named Abc gives gear_abc_name.
        return String.Format("gear_{0}_name", identifier.ToString().ToLowerInvariant());
    }

    public bool IsGearPassive(GearIdentifier identifier)
    {
        GearRecord rec = GetDataSheetRecord(identifier);
        if (rec == null) return false;
        // The comparison is exact and case-sensitive. Only a trigger column of exactly PASSIVE
        // counts; "passive" or " PASSIVE" do not.
        return rec.trigger == "PASSIVE";
    }
}
