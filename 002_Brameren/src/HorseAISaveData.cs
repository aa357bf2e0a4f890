/// <summary>
/// Holds no fields, since a HorseAI keeps no extra state; loading just rebuilds it.
/// </summary>
public class HorseAISaveData : HelperAISaveData
{
    public HorseAISaveData(HorseAI horseAI) : base(horseAI)
    {
    }

    public override HelperAIAction LoadSaveData(MapData mapData, HelperObject helperObject)
    {
        return new HorseAI(mapData, helperObject, this);
    }
}
