/*
 * Works like the hazard model, but for helpers. It reads helper records and hands out their spawn
 * settings, shape and size, builds a localised name key, and lists the helpers that can be chosen.
 * GetSpawnDetails packs a record's spawn fields into a SpawnDetails, which MapSettingModel uses
 * when it builds a map's spawn list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HelperModel : DataSheetModel<HelperRecord, HelperRecordRaw, HelperIdentifier>
{
    public HelperModel()
    {

    }
    public override HelperRecord CreateDataSheetRecordInstance(HelperRecordRaw recordRaw)
    {
        return new HelperRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.Helper;
    }
    protected override int IdentifierToInt(HelperIdentifier identifier)
    {
        return (short)identifier;
    }

    public ActionResultsIdentifier GetActionResultsIdentifier(HelperIdentifier identifier)
    {
        HelperRecord entry = GetDataSheetRecord(identifier);
        return entry.relationShipIdentifier;
    }

    public string GetIngameName(HelperIdentifier identifier)
    {
        //get from translations
        string translationString = string.Format("helper_{0}_name", identifier.ToString()).ToLower();
        return TSLocalization.GetTranslation(translationString, false, true);
    }
    
    public int GetSpawnWeight(HelperIdentifier identifier)
    {
        HelperRecord entry = GetDataSheetRecord(identifier);
        return entry.spawnWeight;
    }

    public SpawnDetails GetSpawnDetails(HelperIdentifier identifier)
    {
        HelperRecord entry = GetDataSheetRecord(identifier);
        return new SpawnDetails(entry.relationShipIdentifier, entry.spawnWeight, entry.minSpawnTimer, entry.maxSpawnTimer,
            entry.minLifetime, entry.maxLifetime, entry.maxAlive);
    }

    public MapAreaType GetSpawnLocation(HelperIdentifier identifier)
    {
        HelperRecord entry = GetDataSheetRecord(identifier);
        return entry.spawnLocation;
    }

    /// <summary>
    /// Returns the record's own string array typed as object[]. Callers share that array and cannot
    /// store non-string values in it.
    /// </summary>
    public object[] GetExtraData(HelperIdentifier identifier)
    {
        HelperRecord entry = GetDataSheetRecord(identifier);
        return entry.extraData;
    }

    public ObjectShape GetObjectShape(HelperIdentifier identifier)
    {
        HelperRecord entry = GetDataSheetRecord(identifier);
        return entry.shape;
    }

    public int GetObjectSize(HelperIdentifier identifier)
    {
        HelperRecord entry = GetDataSheetRecord(identifier);
        return entry.size;
    }

    public List<HelperIdentifier> GetHelperSelectionList()
    {
        List<HelperIdentifier> helperIds = new List<HelperIdentifier>();
        // Unlike the hazard list, no identifier is singled out here. Every available helper is
        // offered, in the order the record collection enumerates them.
        foreach (HelperRecord record in dataSheetRecords.Values)
        {
            if (record.available == false) continue;
            helperIds.Add(record.identifier);
        }
        return helperIds;
    }
}
