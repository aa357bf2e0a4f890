/*
 * Saves a first-kill ailment's duration and the time remaining, and rebuilds the ailment from map
 * data and this record on load.
 */
using UnityEngine;

public class FirstKillAilmentSaveData : AilmentSaveData
{
    public short duration;
    public short durationRemaining;

    public FirstKillAilmentSaveData(FirstKillAilment ailment) : base(ailment)
    {
        duration = ailment.duration;
        durationRemaining = ailment.durationRemaining;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new FirstKillAilment(mapData, this);
    }
}
