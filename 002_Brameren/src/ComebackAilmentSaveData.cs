/*
 * Saves a comeback ailment's duration and rebuilds the ailment from map data and this record on
 * load.
 */
using UnityEngine;

public class ComebackAilmentSaveData : AilmentSaveData
{
    public short duration;

    public ComebackAilmentSaveData(ComebackAilment ailment) : base(ailment)
    {
        duration = ailment.duration;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new ComebackAilment(mapData, this);
    }
}
