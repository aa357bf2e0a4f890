/// <summary>
/// Snapshot of a BearAI's chase state; LoadSaveData hands it to a BearAI constructor.
/// </summary>
public class BearAISaveData : HazardAISaveData
{
    public short angeredObjectID;
    public TileDirection walkDirection;
    public short chaseTiles;

    public BearAISaveData(BearAI ai) : base(ai)
    {
        // With no angered object the ID stays at its default of zero.
        if (ai.angeredObject != null)
        {
            angeredObjectID = ai.angeredObject.uniqueIdentifier;
        }
        walkDirection = ai.walkDirection;
        chaseTiles = ai.chaseTiles;
    }
    public override HazardAIAction LoadSaveData(MapData mapData, HazardObject boardObject)
    {
        return new BearAI(mapData, boardObject, this);
    }
}
