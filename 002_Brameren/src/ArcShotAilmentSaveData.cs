/*
 * Saves an arc-shot ailment's remaining shot count and rebuilds the ailment from map data and this
 * record on load.
 */
using UnityEngine;

public class ArcShotAilmentSaveData : AilmentSaveData
{
    public short arcShots;

    public ArcShotAilmentSaveData(ArcShotAilment ailment) : base(ailment)
    {
        arcShots = ailment.arcShots;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new ArcShotAilment(mapData, this);
    }
}
