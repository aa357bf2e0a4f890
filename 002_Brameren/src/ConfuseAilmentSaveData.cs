/*
 * Saves a confuse ailment's full timer and the time it has left, and hands both back to the
 * ailment's constructor on load.
 */
using UnityEngine;

[System.Serializable]
public class ConfuseAilmentSaveData : AilmentSaveData
{
    public short confuseTimer;
    public short confuseTimerRemaining;

    public ConfuseAilmentSaveData(ConfuseAilment ailment) : base(ailment)
    {
        confuseTimer = ailment.confuseTimer;
        confuseTimerRemaining = ailment.confuseTimerRemaining;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new ConfuseAilment(mapData, this);
    }
}
