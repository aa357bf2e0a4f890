/*
 * Saves an out-of-sight invisible ailment's invisible duration and the part of it still remaining,
 * and rebuilds the ailment from map data and this record on load.
 */
using UnityEngine;

public class OutOfSightInvisibleAilmentSaveData : AilmentSaveData
{
    public short invisibleDuration;
    public short invisibleDurationRemaining;

    public OutOfSightInvisibleAilmentSaveData(OutOfSightInvisibleAilment ailment) : base(ailment)
    {
        invisibleDuration = ailment.invisibleDuration;
        invisibleDurationRemaining = ailment.invisibleDurationRemaining;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new OutOfSightInvisibleAilment(mapData, this);
    }
}
