/*
 * Saves a bleed ailment's bleeding sources and its death timer with the time remaining, and
 * rebuilds the ailment from this record on load.
 */
using UnityEngine;

public class BleedAilmentSaveData : AilmentSaveData
{
    public short[] bleedingSources;
    public short deathTimer;
    public short deathTimerRemaining;

    public BleedAilmentSaveData(BleedAilment bleedAilment) : base(bleedAilment)
    {
        // The array is sized to the list's count, so an empty list saves as an empty array, and
        // the cast narrows each entry to short.
        bleedingSources = new short[bleedAilment.bleedingSources.Count];
        for (int i = 0; i < bleedAilment.bleedingSources.Count; i++)
        {
            bleedingSources[i] = (short)bleedAilment.bleedingSources[i];
        }
        deathTimer = bleedAilment.deathTimer;
        deathTimerRemaining = bleedAilment.deathTimerRemaining;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new BleedAilment(mapData, this);
    }
}
