/*
 * Saves a paralyze ailment's timer and the time remaining, and rebuilds the ailment from map data
 * and this record on load.
 */
using UnityEngine;

public class ParalyzeAilmentSaveData : AilmentSaveData
{
    public short paralyzeTimer;
    public short paralyzeTimerRemaining;

    public ParalyzeAilmentSaveData(ParalyzeAilment ailment) : base(ailment)
    {
        paralyzeTimer = ailment.paralyzeTimer;
        paralyzeTimerRemaining = ailment.paralyzeTimerRemaining;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new ParalyzeAilment(mapData, this);
    }
}
