/*
 * Reads hazard records from the base sheet model and exposes their spawn settings, relationship
 * identifier and localised name. GetSpawnDetails packs a record's spawn fields into a
 * SpawnDetails, which MapSettingModel uses when it assembles a map's spawn list.
 * GetHazardSelectionList builds the list of hazards offered for choosing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HazardModel : DataSheetModel<HazardRecord, HazardRecordRaw, HazardIdentifier>
{
    public HazardModel()
    {

    }
    public override HazardRecord CreateDataSheetRecordInstance(HazardRecordRaw recordRaw)
    {
        return new HazardRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.Hazard;
    }
    protected override int IdentifierToInt(HazardIdentifier identifier)
    {
        return (short)identifier;
    }

    public ActionResultsIdentifier GetActionResultsIdentifier(HazardIdentifier identifier)
    {
        HazardRecord entry = GetDataSheetRecord(identifier);
        return entry.relationShipIdentifier;
    }

    public string GetIngameName(HazardIdentifier identifier)
    {
        //get from translations
        string translationString = string.Format("hazard_{0}_name", identifier.ToString()).ToLower();
        return TSLocalization.GetTranslation(translationString, false, true);
    }
    
    public int GetSpawnWeight(HazardIdentifier identifier)
    {
        HazardRecord entry = GetDataSheetRecord(identifier);
        return entry.spawnWeight;
    }

    public SpawnDetails GetSpawnDetails(HazardIdentifier identifier)
    {
        HazardRecord entry = GetDataSheetRecord(identifier);
        return new SpawnDetails(entry.relationShipIdentifier, entry.spawnWeight, entry.minSpawnTimer, entry.maxSpawnTimer,
            entry.minLifetime, entry.maxLifetime, entry.maxAlive);
    }

    public MapAreaType GetSpawnLocation(HazardIdentifier identifier)
    {
        HazardRecord entry = GetDataSheetRecord(identifier);
        return entry.spawnLocation;
    }

    /// <summary>
    /// extraData is a string array handed out as object[] through array covariance. It is the
    /// record's own array, so storing a non-string element into it would throw
    /// ArrayTypeMismatchException.
    /// </summary>
    public object[] GetExtraData(HazardIdentifier identifier)
    {
        HazardRecord entry = GetDataSheetRecord(identifier);
        return entry.extraData;
    }

    public System.Collections.Generic.List<HazardIdentifier> GetHazardSelectionList()
    {
        System.Collections.Generic.List<HazardIdentifier> hazardIds =
            new System.Collections.Generic.List<HazardIdentifier>();
        foreach (HazardRecord record in dataSheetRecords.Values)
        {
            if (record.available == false) continue;
            // Bees is left out of the selection list even when its row is available. Unavailable
            // hazards are left out too.
            if (record.identifier == HazardIdentifier.Bees) continue;
            hazardIds.Add(record.identifier);
        }
        return hazardIds;
    }
}
