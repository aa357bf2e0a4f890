/*
 * Saves a horse-mounted ailment's movement points, buck chance and action results identifier, and
 * rebuilds the ailment from map data and this record on load.
 */
using UnityEngine;

public class HorseMountedAilmentSaveData : AilmentSaveData
{
    public short movementPoints;
    public byte buckChance;
    public ActionResultsIdentifier actionIdentifier;

    public HorseMountedAilmentSaveData(HorseMountedAilment horseMountedAilment) : base(horseMountedAilment)
    {
        movementPoints = horseMountedAilment.movementPoints;
        buckChance = horseMountedAilment.buckChance;
        actionIdentifier = horseMountedAilment.actionIdentifier;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new HorseMountedAilment(mapData, this);
    }
}
