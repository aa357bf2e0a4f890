/// <summary>
/// Snapshot of a CannonAI. Tiles are stored as their x and y coordinates and turned back into tiles
/// with mapData.GetTile on load.
/// </summary>
public class CannonAISaveData : HelperAISaveData
{
    public bool fired;

    public short triggerX;
    public short triggerY;
    public short targetX;
    public short targetY;

    public short targetNoiseRadius;
    public short explosionRadius;

    public CannonAISaveData(CannonAI ai) : base(ai)
    {
        this.fired = ai.fired;
        // Both tiles must be set when saving, since their locations are read directly.
        this.triggerX = ai.triggerTile.tileLocation.x;
        this.triggerY = ai.triggerTile.tileLocation.y;
        this.targetX = ai.targetTile.tileLocation.x;
        this.targetY = ai.targetTile.tileLocation.y;
        this.targetNoiseRadius = ai.targetNoiseRadius;
        this.explosionRadius = ai.explosionRadius;
    }

    public override HelperAIAction LoadSaveData(MapData mapData, HelperObject helperObject)
    {
        return new CannonAI(mapData, helperObject, this);
    }
}
