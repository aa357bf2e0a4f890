/*
 * Serializable snapshot of the state that every board object shares: position, identifiers, noise
 * radius, visibility list, adjacent tiles, additions and the punished and dead flags. The
 * constructor copies values out of a live BoardObject. Subclasses add their own fields and
 * implement LoadSaveData to rebuild the live object against a MapData. Tiles are stored as short x
 * and y coordinates rather than as tile references.
 */
using System;
using System.Collections.Generic;

[Serializable]
public abstract class BoardObjectSaveData
{
    public ActionResultsIdentifier relationshipIdentifier;

    public MapSpawnObjectType mapSpawnObjectType;

    /// <summary>
    /// X of current position
    /// </summary>
    public short currentPositionX;

    /// <summary>
    /// Y of current position
    /// </summary>
    public short currentPositionY;

    public string visualIdentifier;

    public short uniqueIdentifier;
    public short noiseRadius;
    public List<long> invisibleToUIDs;

    /// <summary>
    /// X of adjacent positions.
    /// </summary>
    public short[] adjacentPositionsX;
    /// <summary>
    /// Y of adjacent positions.
    /// </summary>
    public short[] adjacentPositionsY;

    public List<AdditionSaveData> additions;

    public bool punished;

    public bool dead;

    public BoardObjectSaveData(BoardObject boardObject)
    {
        relationshipIdentifier = boardObject.relationshipIdentifier.GetDefaultValue();
        mapSpawnObjectType = boardObject.mapSpawnObjectType;
        if (boardObject.currentPosition.GetValue() != null)
        {
            var pos = boardObject.currentPosition.GetValue();
            currentPositionX = pos.tileLocation.x;
            currentPositionY = pos.tileLocation.y;
        }
        else
        {
            // A value of short.MinValue in both coordinates marks an object that has no current
            // tile.
            currentPositionX = short.MinValue;
            currentPositionY = short.MinValue;
        }
        visualIdentifier = boardObject.visualIdentifier;
        uniqueIdentifier = boardObject.uniqueIdentifier;
        noiseRadius = boardObject.noiseRadius;
        // The UIDs are copied into a new list, so later changes to the object's list do not reach
        // the snapshot.
        invisibleToUIDs = new List<long>();
        foreach (var item in boardObject.invisibleToUIDs)
        {
            invisibleToUIDs.Add(item);
        }
        punished = boardObject.punished;
        dead = boardObject.dead.GetValue();

        // Adjacent tiles are split into two parallel arrays of equal length; index i in X and Y
        // together gives one tile.
        adjacentPositionsX = new short[boardObject.adjacentPositions.Length];
        adjacentPositionsY = new short[boardObject.adjacentPositions.Length];
        for (int i = 0; i < boardObject.adjacentPositions.Length; i++)
        {
            Tile tile = boardObject.adjacentPositions[i];
            adjacentPositionsX[i] = tile.tileLocation.x;
            adjacentPositionsY[i] = tile.tileLocation.y;
        }

        additions = new List<AdditionSaveData>();
        // Only the value of each addition entry is saved, through that addition's own
        // CreateSaveData.
        foreach (var addition in boardObject.additions)
        {
            additions.Add(addition.Value.CreateSaveData());
        }
    }

    public abstract BoardObject LoadSaveData(MapData mapData);
}
