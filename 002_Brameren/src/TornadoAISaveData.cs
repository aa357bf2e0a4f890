/// <summary>
/// Holds no fields; loading simply creates a fresh TornadoAI for the hazard object.
/// </summary>
public class TornadoAISaveData : HazardAISaveData
{
    public TornadoAISaveData(TornadoAI hazardAI) : base(hazardAI)
    {
    }

    public override HazardAIAction LoadSaveData(
        MapData mapData,
        HazardObject hazardObject)
    {
        return new TornadoAI(mapData, hazardObject, this);
    }
}
