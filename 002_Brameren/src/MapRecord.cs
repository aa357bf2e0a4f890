/*
 * Parses one map row. The size text becomes width and height, and the spawn text becomes an array
 * of TileLocation. The remaining columns become enums, tile distances, audio keys and an
 * availability flag.
 */
using System;
using ParseExtensions;
using IdentifierExtensions;

public class MapRecord : DataSheetRecord<MapRecordRaw, MapIdentifier>
{
    public int width;
    public int height;
    public string mapName; // Unused Data
    public TilePositioningX tilePositioningX;
    public TilePositioningY tilePositioningY;
    public TileLocation[] playerSpawns;
    public int insideTileDistance;
    public int outsideTileDistance;
    public MapSettingIdentifier defaultMapSetting;
    public string musicKey;
    public string ambienceKey;
    public bool available;
    

    public MapRecord(MapRecordRaw recordRaw) : base(recordRaw)
    {
    }

    public override void ParseDataRaw(MapRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);

        // The size is two numbers joined by a dot, such as "12.8" for width 12 and height 8.
        // Anything without exactly one dot logs an error and stops parsing. Every later field then
        // keeps its default, so available stays false and the map is left out of selection.
        string[] tileSizeCollection = recordRaw.size.Split('.');
        if(tileSizeCollection.Length != 2)
        {
            UnityEngine.Debug.LogError("MapRecord::Mapsize is not correctly formatted.");
            return;
        }

        // A part that does not parse only logs a warning, and parsing carries on with the next
        // field.
        if (!tileSizeCollection[0].TryParseInt(out width))
        {
            UnityEngine.Debug.LogWarning("MapRecord::Couldn't parse X from recordRaw.size string properly: " + recordRaw.size);
        }

        if (!tileSizeCollection[1].TryParseInt(out height))
        {
            UnityEngine.Debug.LogWarning("MapRecord::Couldn't parse Y from recordRaw.size string properly: " + recordRaw.size);
        }

        tilePositioningX = recordRaw.tilepositioningwidth.ParseIdentifierEnum<TilePositioningX>();
        tilePositioningY = recordRaw.tilepositioningheight.ParseIdentifierEnum<TilePositioningY>();

        if (!string.IsNullOrEmpty(recordRaw.playerspawns))
        {
            // Each comma-separated entry goes to TileLocation's string constructor. An empty or
            // null column gives an empty array.
            string[] spawnLocationCollection = recordRaw.playerspawns.Split(',');
            playerSpawns = new TileLocation[spawnLocationCollection.Length];
            for (int index = 0; index < spawnLocationCollection.Length; index++)
            {
                playerSpawns[index] = new TileLocation(spawnLocationCollection[index]);
            }
        }
        else
        {
            playerSpawns = new TileLocation[0];
        }

        insideTileDistance = recordRaw.insidetiledistance;
        outsideTileDistance = recordRaw.outsidetiledistance;

        // The Try variant is used here, and its result is not checked.
        recordRaw.defaultmapsetting.TryParseIdentifierEnum(out defaultMapSetting);
        musicKey = recordRaw.musicsoundtrack;
        ambienceKey = recordRaw.ambiencesoundtrack;
        available = recordRaw.available.ToUpperInvariant() == "TRUE";
    }
}
