/*
 * Serializable record of a board act that keeps the acting object's unique index and its starting
 * tile as text. CreateBoardAct looks the index up in the map and logs when no PlayerObject is
 * found. It still hands a possibly null player to the subclass, which builds the act.
 */
using System;
using System.Linq;

[Serializable]
public abstract class NewSaveableBoardAct
{
    string originLocation;
    public int uniqueIndex;

    public NewSaveableBoardAct(BoardObject boardObject)
    {
        uniqueIndex = boardObject.uniqueIdentifier;

        Tile currPos = boardObject.currentPosition.GetValue();
        if (currPos != null)
        {
            originLocation = currPos.TileLocationToString();
        }
    }

    public NewSaveableBoardAct()
    {
        uniqueIndex = -1;
        originLocation = string.Empty;
    }

    public virtual void CreateBoardAct(MapData mapData)
    {
        PlayerObject playerObject = mapData.GetBoardObject(uniqueIndex) as PlayerObject;
        if (playerObject == null)
        {
            UnityEngine.Debug.LogFormat("PlayerObject is null. ID: {0}", uniqueIndex);
            UnityEngine.Debug.LogFormat("BoardObjects in mapdata. ID: {0}", mapData.boardObjects.Count);
        }

        CreateBoardActSub(mapData, playerObject);
    }

    public abstract void CreateBoardActSub(MapData mapData, PlayerObject playerObject);

    public virtual string GetActPrimaryTargetCoordinates()
    {
        // A null or empty origin, from the parameterless constructor or from an object without a
        // tile, is reported as "unknown".
        if (string.IsNullOrEmpty(originLocation))
            return "unknown";

        return originLocation;
    }
}
