/*
 * Stuck ailment snapshot that stores its source object as that object's unique ID; the constructor
 * requires a non-null source.
 */
using System;

[Serializable]
public class StuckAilmentSaveData : AilmentSaveData
{
    public short sourceUniqueIdentifier;
    public StuckAilmentSaveData(StuckAilment stuckAilment) : base(stuckAilment)
    {
        this.sourceUniqueIdentifier = stuckAilment.source.uniqueIdentifier;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new StuckAilment(mapData, this);
    }
}
