/*
 * Snapshot of a whole map: every board object flagged save, whether live or removed, plus all
 * their ailments, the sudden death state and the map identifiers. Objects are sorted by unique
 * identifier before saving. LoadSaveData passes this snapshot and the tile dictionaries to the
 * MapData constructor, which does the rebuilding.
 */
using LinqExtensions;
using System;
using System.Collections.Generic;

[Serializable]
public class MapDataSaveData
{
    public BoardObjectSaveData[] boardObjectSaveDatas;

    public AilmentSaveData[] ailmentSaveData;

    public SuddenDeathSaveData suddenDeathSaveData;

    public MapIdentifier mapIdentifier;

    public MapSettingIdentifier settingIdentifier;

    public bool firstKill;

    public MapDataSaveData(MapData mapData)
    {
        // The ailment total is counted over board objects marked save, whether live or removed.
        int ailmentSaveDataLength = 0;
        foreach (var boardObject in mapData.removedBoardObjects)
        {
            ailmentSaveDataLength += boardObject.save ? boardObject.ailments.Count : 0;
        }
        foreach (var boardObject in mapData.boardObjects)
        {
            ailmentSaveDataLength += boardObject.save ? boardObject.ailments.Count : 0;
        }

        // Both the live and the removed lists are filtered to save objects, and this one list
        // feeds both arrays.
        List<BoardObject> boardObjects = new List<BoardObject>(mapData.boardObjects.WhereSafe(i => i.save));
        boardObjects.AddRange(mapData.removedBoardObjects.WhereSafe(i => i.save));

        // Sorts in ascending order, so IDs 7, 2, 5 are saved as 2, 5, 7.
        boardObjects.Sort((x, y) => (x.uniqueIdentifier.CompareTo(y.uniqueIdentifier)));
        firstKill = mapData.firstKill;

        boardObjectSaveDatas = new BoardObjectSaveData[boardObjects.Count];
        ailmentSaveData = new AilmentSaveData[ailmentSaveDataLength];

        int boardObjectSaveDataIndex = 0;
        foreach (var boardObject in boardObjects)
        {
            boardObjectSaveDatas[boardObjectSaveDataIndex++] = boardObject.CreateSaveData();
        }

        // The index is reset for the flat ailment array. Ailments follow the sorted object order,
        // so an object with ID 2 and two ailments fills slots 0 and 1 before ID 5 gets any.
        boardObjectSaveDataIndex = 0;
        foreach (var boardObject in boardObjects)
        {
            foreach (var ailment in boardObject.ailments)
            {
                ailmentSaveData[boardObjectSaveDataIndex++] = ailment.CreateSaveData();
            }
        }

        if (mapData.suddenDeath != null)
        {
            suddenDeathSaveData = mapData.suddenDeath.CreateSaveData();
        }

        mapIdentifier = mapData.mapIdentifier;
        settingIdentifier = mapData.settingsIdentifier;
    }

    public void LoadSaveData(Dictionary<TileLocation, Tile> tiles, Dictionary<TileLocation, Tile> ghostTiles)
    {
        MapData mapData = new MapData(tiles, ghostTiles, this);
    }
}
