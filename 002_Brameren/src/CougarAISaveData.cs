/// <summary>
/// Snapshot of a CougarAI, including any eating countdown in progress, restored through the
/// CougarAI load constructor.
/// </summary>
public class CougarAISaveData : HazardAISaveData
{
    public short distanceForTarget;
    public short turnsEating;
    public short eatingTurnsLeft;

    public CougarAISaveData(CougarAI ai) : base(ai)
    {
        this.distanceForTarget = ai.distanceForTarget;
        this.turnsEating = ai.turnsEating;
        // Saving the remaining count lets a meal resume where it stopped.
        this.eatingTurnsLeft = ai.eatingTurnsLeft;
    }

    public override HazardAIAction LoadSaveData(
        MapData mapData,
        HazardObject hazardObject)
    {
        return new CougarAI(mapData, hazardObject, this);
    }
}
