/// <summary>
/// Ailment snapshot that keeps the source's unique ID and the trigger chance byte; LoadSaveData
/// recreates a TrapOwnerTriggerChanceAilment from them.
/// </summary>
public class TrapOwnerTriggerChanceAilmentSaveData : AilmentSaveData
{
    public short sourceUniqueIdentifier;

    public byte triggerChance;

    public TrapOwnerTriggerChanceAilmentSaveData(TrapOwnerTriggerChanceAilment ailment) : base(ailment)
    {
        sourceUniqueIdentifier = ailment.source.uniqueIdentifier;
        triggerChance = ailment.triggerChance;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new TrapOwnerTriggerChanceAilment(mapData, this);
    }
}
