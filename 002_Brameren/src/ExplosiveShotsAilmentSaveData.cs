/*
 * Saves an explosive shots ailment's shot count and rebuilds the ailment from map data and this
 * record on load.
 */
using UnityEngine;

public class ExplosiveShotsAilmentSaveData : AilmentSaveData
{
    public short shots;

    public ExplosiveShotsAilmentSaveData(ExplosiveShotsAilment ailment) : base(ailment)
    {
        shots = ailment.shots;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new ExplosiveShotsAilment(mapData, this);
    }
}
