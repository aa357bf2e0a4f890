/// <summary>
/// Snapshot of a spores ailment's triggered flag, which LoadSaveData rebuilds into a
/// SporesOnTriggerAilment.
/// </summary>
public class SporesOnTriggerAilmentSaveData : AilmentSaveData
{
    public bool triggered;

    public SporesOnTriggerAilmentSaveData(SporesOnTriggerAilment ailment) : base(ailment)
    {
        triggered = ailment.triggered;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new SporesOnTriggerAilment(mapData, this);
    }
}
