/*
 * Saves a limited-lifetime ailment's removal timer and the time it has left, and rebuilds the
 * ailment from map data and this record on load.
 */
using UnityEngine;

[System.Serializable]
public class LimitedLifetimeAilmentSaveData : AilmentSaveData
{
    public short removeTimer;
    public short removeTimerRemaining;

    public LimitedLifetimeAilmentSaveData(LimitedLifetimeAilment limitedLifetimeAilment) : base(limitedLifetimeAilment)
    {
        removeTimer = limitedLifetimeAilment.removeTimer;
        removeTimerRemaining = limitedLifetimeAilment.removeTimerRemaining;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new LimitedLifetimeAilment(mapData, this);
    }
}
