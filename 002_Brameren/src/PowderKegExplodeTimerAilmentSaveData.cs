/*
 * Saves a powder keg explode timer ailment's timer and the time remaining, and rebuilds the
 * ailment from this record on load.
 */
using UnityEngine;

public class PowderKegExplodeTimerAilmentSaveData : AilmentSaveData
{
    public short timer;
    public short timerRemaining;

    public PowderKegExplodeTimerAilmentSaveData(PowderKegExplodeTimerAilment ailment) : base(ailment)
    {
        timer = ailment.timer;
        timerRemaining = ailment.timerRemaining;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new PowderKegExplodeTimerAilment(mapData, this);
    }
}
