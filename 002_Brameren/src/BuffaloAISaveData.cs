/// <summary>
/// Snapshot of a BuffaloAI's charge state, restored through the BuffaloAI load constructor.
/// </summary>
public class BuffaloAISaveData : HazardAISaveData
{
    public bool scared;
    public short chargedTiles;
    public TileDirection scaredDirection;

    public BuffaloAISaveData(BuffaloAI ai) : base(ai)
    {
        this.scared = ai.scared;
        // Stored under chargedTiles; the load constructor reads it back into chargeTiles.
        this.chargedTiles = ai.chargeTiles;
        this.scaredDirection = ai.scaredDirection;
    }

    public override HazardAIAction LoadSaveData(
        MapData mapData,
        HazardObject hazardObject)
    {
        return new BuffaloAI(mapData, hazardObject, this);
    }
}
