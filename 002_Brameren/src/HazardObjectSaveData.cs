/*
 * Hazard snapshot that adds the hazard identifier to the AI object data; LoadSaveData rebuilds a
 * HazardObject from it.
 */
using System;

[Serializable]
public class HazardObjectSaveData : AIControllingObjectSaveData
{
    public HazardIdentifier hazardIdentifier;
    public HazardObjectSaveData(HazardObject hazardObject) : base(hazardObject)
    {
        hazardIdentifier = hazardObject.hazardIdentifier;
    }

    public override BoardObject LoadSaveData(MapData mapData)
    {
        return new HazardObject(mapData, this);
    }
}
