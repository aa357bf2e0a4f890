/// <summary>
/// Base for hazard AIs. It keeps the controlled object typed as HazardObject in target and routes
/// CreateSaveData to CreateSaveDataSub, so each subclass returns its own HazardAISaveData.
/// </summary>
public abstract class HazardAIAction : AIAction
{
    public HazardObject target;

    public abstract HazardAISaveData CreateSaveDataSub();

    public HazardAIAction(
       MapData mapData,
       HazardObject hazardObject)
           : base(
                 mapData,
                 hazardObject)
    {
        this.target = hazardObject;
    }

    public HazardAIAction(
       MapData mapData,
       HazardObject hazardObject,
       HazardAISaveData saveData)
           : base(
                 mapData,
                 hazardObject,
                 saveData)
    {
        this.target = hazardObject;
    }

    public override AIActionSaveData CreateSaveData()
    {
        return this.CreateSaveDataSub();
    }
}
