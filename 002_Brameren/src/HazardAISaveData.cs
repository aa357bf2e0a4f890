/// <summary>
/// Bridges the untyped load call to the HazardObject overload that each hazard save class
/// implements.
/// </summary>
public abstract class HazardAISaveData : AIActionSaveData
{
    public HazardAISaveData(HazardAIAction hazardAIAction)
           : base(hazardAIAction)
    {
    }

    public override AIAction LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        if (!(boardObject is HazardObject))
        {
            return null;
        }
        // The cast selects the HazardObject overload, so this method does not call itself; objects
        // of other types get null instead.
        return LoadSaveData(mapData, (HazardObject)boardObject);
    }

    public abstract HazardAIAction LoadSaveData(MapData mapData, HazardObject hazardObject);
}
