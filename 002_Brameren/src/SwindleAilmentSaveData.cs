/// <summary>
/// Swindle ailment snapshot; the constructor copies the swindle chance, and LoadSaveData rebuilds a
/// SwindleAilment.
/// </summary>
public class SwindleAilmentSaveData : AilmentSaveData
{
    public byte swindleChance;

    public short intimidateRange;

    public SwindleAilmentSaveData(SwindleAilment ailment) : base(ailment)
    {
        swindleChance = ailment.swindleChance;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new SwindleAilment(mapData, this);
    }
}
