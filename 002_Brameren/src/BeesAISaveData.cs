/// <summary>
/// Snapshot of a BeesAI's target; the moved flag is not kept and restarts as false.
/// </summary>
public class BeesAISaveData : HazardAISaveData
{
    public short angeredObjectID;

    public BeesAISaveData(BeesAI ai) : base(ai)
    {
        if (ai.angeredObject != null)
        {
            angeredObjectID = ai.angeredObject.uniqueIdentifier;
        }
    }

    public override HazardAIAction LoadSaveData(MapData mapData, HazardObject boardObject)
    {
        return new BeesAI(mapData, boardObject, this);
    }
}
