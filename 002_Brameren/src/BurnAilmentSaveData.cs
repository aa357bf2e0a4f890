/*
 * Saves a burn ailment's source, as the source's unique identifier, and its death timer with the
 * time remaining, and rebuilds the ailment from this record on load.
 */
using UnityEngine;

public class BurnAilmentSaveData : AilmentSaveData
{
    public short sourceUniqueIdentifier;
    public short deathTimer;
    public short deathTimerRemaining;

    public BurnAilmentSaveData(BurnAilment ailment) : base(ailment)
    {
        sourceUniqueIdentifier = ailment.source.uniqueIdentifier;
        deathTimer = ailment.deathTimer;
        deathTimerRemaining = ailment.deathTimerRemaining;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new BurnAilment(mapData, this);
    }
}
