/// <summary>
/// Routes the untyped load call to the HelperObject overload of each helper save class.
/// </summary>
public abstract class HelperAISaveData : AIActionSaveData
{
    public HelperAISaveData(HelperAIAction helperAIAction)
           : base(helperAIAction)
    {
    }

    public override AIAction LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        // Any other object type yields null; the cast then picks the typed overload rather than
        // recursing.
        if(!(boardObject is HelperObject))
        {
            return null;
        }
        return LoadSaveData(mapData, (HelperObject)boardObject);
    }

    public abstract HelperAIAction LoadSaveData(
        MapData mapData, 
        HelperObject helperObject);
}
