/*
 * Saves a mine-owner trigger-chance ailment's trigger chance and its source, as the source's
 * unique identifier, and rebuilds the ailment from this record on load.
 */
using UnityEngine;

public class MineOwnerTriggerChanceAilmentSaveData : AilmentSaveData
{
    public short sourceUniqueIdentifier;
    public byte triggerChance;

    public MineOwnerTriggerChanceAilmentSaveData(MineOwnerTriggerChanceAilment ailment) : base(ailment)
    {
        sourceUniqueIdentifier = ailment.source.uniqueIdentifier;
        triggerChance = ailment.triggerChance;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new MineOwnerTriggerChanceAilment(mapData, this);
    }
}
