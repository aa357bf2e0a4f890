/*
 * Saves an intimidate ailment's chance and range, and rebuilds the ailment from map data and this
 * record on load.
 */
using UnityEngine;

public class IntimidateAilmentSaveData : AilmentSaveData
{
    public byte intimidateChance;
    public short intimidateRange;

    public IntimidateAilmentSaveData(IntimidateAilment ailment) : base(ailment)
    {
        intimidateChance = ailment.intimidateChance;
        intimidateRange = ailment.intimidateRange;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new IntimidateAilment(mapData, this);
    }
}
