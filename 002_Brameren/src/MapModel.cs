/*
 * Answers map queries from the loaded map records. GetMapGenerationData bundles size, tile
 * positioning and spawn tiles for building a map. The other getters hand out the default map
 * setting, tile distances and audio keys, and GetMapSelectionList lists the maps that can be
 * chosen.
 */
using System.Collections.Generic;

public class MapModel : DataSheetModel<MapRecord, MapRecordRaw, MapIdentifier>
{
    public MapModel()
    {

    }
    public override MapRecord CreateDataSheetRecordInstance(MapRecordRaw recordRaw)
    {
        return new MapRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.Map;
    }
    protected override int IdentifierToInt(MapIdentifier identifier)
    {
        return (short)identifier;
    }

    public MapGenerationData GetMapGenerationData(MapIdentifier identifier)
    {
        MapRecord rec = GetDataSheetRecord(identifier);
        // The spawn array is passed on as it is, so the generation data shares it with the record.
        TileLocation[] spawnLocation = rec.playerSpawns;

        MapGenerationData mapGenerationData = new MapGenerationData(rec.width, rec.height, rec.tilePositioningX, rec.tilePositioningY, spawnLocation);
        return mapGenerationData;
    }

    public int GetPlayerCountForMap(MapIdentifier identifier)
    {
        // The identifier is ignored and 4 is returned for every map.
        return 4;
    }

    public MapSettingIdentifier GetMapSettingIdentifierForMap(MapIdentifier identifier)
    {
        MapRecord rec = GetDataSheetRecord(identifier);
        // The returned identifier is the key that MapSettingModel uses to look up spawn rules and
        // sudden death details.
        return rec.defaultMapSetting;
    }

    public int GetInsideDistance(MapIdentifier identifier)
    {
        MapRecord rec = GetDataSheetRecord(identifier);
        return rec.insideTileDistance;
    }

    public int GetOutsideDistance(MapIdentifier identifier)
    {
        MapRecord rec = GetDataSheetRecord(identifier);
        return rec.outsideTileDistance;
    }

    public string GetMusicKey(MapIdentifier identifier)
    {
        MapRecord rec = GetDataSheetRecord(identifier);
        return rec.musicKey;
    }

    public string GetAmbienceKey(MapIdentifier identifier)
    {
        MapRecord rec = GetDataSheetRecord(identifier);
        return rec.ambienceKey;
    }

    public System.Collections.Generic.List<MapIdentifier> GetMapSelectionList()
    {
        System.Collections.Generic.List<MapIdentifier> mapIds = new System.Collections.Generic.List<MapIdentifier>();
        
        foreach (MapRecord record in dataSheetRecords.Values)
        {
            if (record.available == false) continue;
            // TestMap never appears in the list, even if its row is marked available.
            if (record.identifier == MapIdentifier.TestMap) continue;
            mapIds.Add(record.identifier);
        }
        
        return mapIds;
    }
}
