/// <summary>
/// Keeps the rattlesnake's alternation flag, so after loading it acts or rests on the same turn as
/// before.
/// </summary>
public class RattlesnakeAISaveData : HazardAISaveData
{
    public bool actedLastTurn;

    public RattlesnakeAISaveData(RattlesnakeAI rattlesnakeAI) : base(rattlesnakeAI)
    {
        this.actedLastTurn = rattlesnakeAI.actedLastTurn;
    }

    public override HazardAIAction LoadSaveData(
        MapData mapData,
        HazardObject hazardObject)
    {
        return new RattlesnakeAI(mapData, hazardObject, this);
    }
}
