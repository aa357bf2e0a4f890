/*
 * Saves a short fuse ailment's shot count and rebuilds the ailment from this record on load.
 */
using UnityEngine;

public class ShortFuseAilmentSaveData : AilmentSaveData
{
    public short shots;

    public ShortFuseAilmentSaveData(ShortFuseAilment ailment) : base(ailment)
    {
        shots = ailment.shots;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new ShortFuseAilment(mapData, this);
    }
}
