/*
 * Saves a slug shot ailment's shot count and range, and rebuilds the ailment from this record on
 * load.
 */
using UnityEngine;

public class SlugShotAilmentSaveData : AilmentSaveData
{
    public short shots;
    public short range;

    public SlugShotAilmentSaveData(SlugShotAilment ailment) : base(ailment)
    {
        shots = ailment.shots;
        range = ailment.range;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new SlugShotAilment(mapData, this);
    }
}
