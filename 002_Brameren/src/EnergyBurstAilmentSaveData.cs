/*
 * Saves an energy burst ailment's duration and movement, and rebuilds the ailment from map data
 * and this record on load.
 */
using UnityEngine;

public class EnergyBurstAilmentSaveData : AilmentSaveData
{
    public short duration;
    public short movement;

    public EnergyBurstAilmentSaveData(EnergyBurstAilment ailment) : base(ailment)
    {
        duration = ailment.duration;
        movement = ailment.movement;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new EnergyBurstAilment(mapData, this);
    }
}
