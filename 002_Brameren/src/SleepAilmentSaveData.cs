/*
 * Saves a sleep ailment's sleep timer and the time remaining, and rebuilds the ailment from map
 * data and this record on load.
 */
using UnityEngine;

public class SleepAilmentSaveData : AilmentSaveData
{
    public short sleepTimer;
    public short sleepTimerRemaining;

    public SleepAilmentSaveData(SleepAilment ailment) : base(ailment)
    {
        sleepTimer = ailment.sleepTimer;
        sleepTimerRemaining = ailment.sleepTimerRemaining;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new SleepAilment(mapData, this);
    }
}
