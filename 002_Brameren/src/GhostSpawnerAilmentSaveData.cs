/*
 * Saves a ghost spawner ailment's timer, its time remaining and its player object, the last as the
 * object's unique identifier, and rebuilds the ailment from this record on load.
 */
using UnityEngine;

public class GhostSpawnerAilmentSaveData : AilmentSaveData
{
    public short playerObjectUniqueIdentifier;
    public short timer;
    public short timerRemaining;

    public GhostSpawnerAilmentSaveData(GhostSpawnerAilment ailment) : base(ailment)
    {
        playerObjectUniqueIdentifier = ailment.playerObject.uniqueIdentifier;
        timer = ailment.timer;
        timerRemaining = ailment.timerRemaining;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new GhostSpawnerAilment(mapData, this);
    }
}
