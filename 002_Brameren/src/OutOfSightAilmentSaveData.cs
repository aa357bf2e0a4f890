/*
 * Saves an out-of-sight ailment's invisibleDuration, invisibleDurationTrigger and
 * invisibleDurationRemaining, and rebuilds the ailment from map data and this record on load.
 */
using UnityEngine;

public class OutOfSightAilmentSaveData : AilmentSaveData
{
    public short invisibleDuration;
    public short invisibleDurationTrigger;
    public short invisibleDurationRemaining;

    public OutOfSightAilmentSaveData(OutOfSightAilment ailment) : base(ailment)
    {
        invisibleDuration = ailment.invisibleDuration;
        invisibleDurationTrigger = ailment.invisibleDurationTrigger;
        invisibleDurationRemaining = ailment.invisibleDurationRemaining;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new OutOfSightAilment(mapData, this);
    }
}
