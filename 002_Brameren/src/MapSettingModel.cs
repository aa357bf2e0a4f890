/*
 * Turns a map setting and the match rules into the data a map spawns from. GetMapSpawnObjects
 * reads the setting record, then handles hazards, helpers and obstacles in that order: it asks the
 * matching model for SpawnDetails and wraps each result in a MapSpawnObject. The setting's spawn
 * timer range and chance arrays are added last. GetSuddenDeathDetails packs the setting's sudden
 * death scenario, start timer and kill amount. The hazard, helper and obstacle models need records
 * for every identifier used, because their GetSpawnDetails read the record directly.
 */
using System.Collections.Generic;

public class MapSettingModel : DataSheetModel<MapSettingRecord, MapSettingRecordRaw, MapSettingIdentifier>
{
    public MapSettingModel()
    {

    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.MapSetting;
    }

    protected override int IdentifierToInt(MapSettingIdentifier identifier)
    {
        return (short)identifier;
    }

    public override MapSettingRecord CreateDataSheetRecordInstance(MapSettingRecordRaw recordRaw)
    {
        return new MapSettingRecord(recordRaw);
    }

    public MapSpawnData GetMapSpawnObjects(MapSettingIdentifier mapSettingsIdentifier, MatchRules matchRules)
    {
        // The record is looked up through the shared DataManager instance of this model, not
        // through this instance.
        MapSettingRecord mapSettingRecord = DataManager.MapSettingModel.GetRecordData(mapSettingsIdentifier);
        List<MapSpawnObject> mapSpawnObjects = new List<MapSpawnObject>();
        // A disabled category adds nothing. When a category is enabled, a non-empty list in the
        // match rules replaces the setting's own list instead of adding to it. For example, rules
        // that list one hazard spawn only that hazard, even if the setting lists three.
        if (matchRules.allowHazards)
        {
            if (matchRules.hazardValues.Length > 0)
            {
                foreach (HazardIdentifier hazardIdentifier in matchRules.hazardValues)
                {
                    SpawnDetails spawnDetails = DataManager.HazardModel.GetSpawnDetails(hazardIdentifier);
                    // The identifier is stored as a short next to its type tag, so its enum value
                    // must fit in 16 bits, as in the models' IdentifierToInt.
                    mapSpawnObjects.Add(new MapSpawnObject(MapSpawnObjectType.Hazard, (short) hazardIdentifier, spawnDetails));
                }
            }
            else
            {
                // An empty rule list falls back to the identifiers parsed from the setting's
                // hazards column.
                foreach (HazardIdentifier hazardIdentifier in mapSettingRecord.hazardRecords)
                {
                    SpawnDetails spawnDetails = DataManager.HazardModel.GetSpawnDetails(hazardIdentifier);
                    mapSpawnObjects.Add(new MapSpawnObject(MapSpawnObjectType.Hazard, (short) hazardIdentifier, spawnDetails));
                }
            }
        }

        if (matchRules.allowHelpers)
        {
            if (matchRules.helperValues.Length > 0)
            {
                foreach (HelperIdentifier helperIdentifier in matchRules.helperValues)
                {
                    SpawnDetails spawnDetails = DataManager.HelperModel.GetSpawnDetails(helperIdentifier);
                    mapSpawnObjects.Add(new MapSpawnObject(MapSpawnObjectType.Helper, (short) helperIdentifier, spawnDetails));
                }
            }
            else
            {
                foreach (HelperIdentifier helperIdentifier in mapSettingRecord.helperRecords)
                {
                    SpawnDetails spawnDetails = DataManager.HelperModel.GetSpawnDetails(helperIdentifier);
                    mapSpawnObjects.Add(new MapSpawnObject(MapSpawnObjectType.Helper, (short) helperIdentifier, spawnDetails));
                }
            }
        }

        // Obstacles follow the same override-or-fallback rule, with their details coming from
        // ObstaclesModel.
        if (matchRules.allowObstacles)
        {
            if (matchRules.obstacleValues.Length > 0)
            {
                foreach (ObstaclesIdentifier obstaclesIdentifier in matchRules.obstacleValues)
                {
                    SpawnDetails spawnDetails = DataManager.ObstaclesModel.GetSpawnDetails(obstaclesIdentifier);
                    mapSpawnObjects.Add(new MapSpawnObject(MapSpawnObjectType.Obstacle, (short) obstaclesIdentifier, spawnDetails));
                }
            }
            else
            {
                foreach (ObstaclesIdentifier obstaclesIdentifier in mapSettingRecord.obstacleRecords)
                {
                    SpawnDetails spawnDetails = DataManager.ObstaclesModel.GetSpawnDetails(obstaclesIdentifier);
                    mapSpawnObjects.Add(new MapSpawnObject(MapSpawnObjectType.Obstacle, (short) obstaclesIdentifier, spawnDetails));
                }
            }
        }

        // The chance arrays are passed by reference, so MapSpawnData shares them with the setting
        // record.
        float[] initialSpawnChances = mapSettingRecord.initialSpawnChances;
        float[] spawnChances = mapSettingRecord.spawnChances;
        int minSpawnTimer = mapSettingRecord.minSpawnTimer;
        int maxSpawnTimer = mapSettingRecord.maxSpawnTimer;

        MapSpawnData mapSpawnData = new MapSpawnData(mapSpawnObjects.ToArray(), minSpawnTimer, maxSpawnTimer,
            initialSpawnChances, spawnChances);
        return mapSpawnData;
    }

    public MapSettingRecord GetRecordData(MapSettingIdentifier identifier)
    {
        return GetDataSheetRecord(identifier);
    }

    public SuddenDeathDetails GetSuddenDeathDetails(MapSettingIdentifier identifier)
    {
        MapSettingRecord rec = GetDataSheetRecord(identifier);
        // The start timer and kill amount are the 16-bit values copied from the sheet while
        // parsing.
        return new SuddenDeathDetails(rec.suddenDeathIdentifier, rec.startTimer, rec.startKillAmount);
    }
}
