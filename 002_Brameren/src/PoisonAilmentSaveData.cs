/*
 * Saves a poison ailment's source, as the source's unique identifier, plus its death timer and the
 * time remaining, and rebuilds the ailment from map data and this record on load.
 */
using UnityEngine;

[System.Serializable]
public class PoisonAilmentSaveData : AilmentSaveData
{
    public short sourceUniqueIdentifier;
    public short deathTimer;
    public short deathTimerRemaining;

    public PoisonAilmentSaveData(PoisonAilment poisonAilment) : base(poisonAilment)
    {
        sourceUniqueIdentifier = poisonAilment.source.uniqueIdentifier;
        deathTimer = poisonAilment.deathTimer;
        deathTimerRemaining = poisonAilment.deathTimerRemaining;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new PoisonAilment(mapData, this);
    }
}
