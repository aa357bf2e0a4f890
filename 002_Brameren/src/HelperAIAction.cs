/// <summary>
/// Base for helper AIs: target holds the controlled object as a HelperObject, and CreateSaveData
/// forwards to CreateSaveDataSub for the subclass's HelperAISaveData.
/// </summary>
public abstract class HelperAIAction : AIAction
{
    public HelperObject target;

    public abstract HelperAISaveData CreateSaveDataSub();

    public HelperAIAction(
       MapData mapData,
       HelperObject helperObject)
           : base(
                 mapData,
                 helperObject)
    {
        this.target = helperObject;
    }

    /// <summary>
    /// Subclass constructors read their own state from saveData; this base stores only target.
    /// </summary>
    public HelperAIAction(
       MapData mapData,
       HelperObject helperObject,
       HelperAISaveData saveData)
           : base(
                 mapData,
                 helperObject)
    {
        this.target = helperObject;
    }

    public override AIActionSaveData CreateSaveData()
    {
        return this.CreateSaveDataSub();
    }
}
