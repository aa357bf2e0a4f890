/*
 * Saves the timer length and the time remaining of a custom trigger timer ailment, and rebuilds
 * the ailment from this record on load.
 */
using UnityEngine;

public class CustomTriggerTimerAilmentSaveData : AilmentSaveData
{
    public short timer;
    public short timerRemaining;

    public CustomTriggerTimerAilmentSaveData(CustomTriggerTimerAilment ailment) : base(ailment)
    {
        timer = ailment.timer;
        timerRemaining = ailment.timerRemaining;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new CustomTriggerTimerAilment(mapData, this);
    }
}
