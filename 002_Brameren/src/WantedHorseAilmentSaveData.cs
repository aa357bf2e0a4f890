/// <summary>
/// Ailment snapshot that holds movement points and an action results identifier; LoadSaveData
/// rebuilds a WantedHorseAilment from them.
/// </summary>
public class WantedHorseAilmentSaveData : AilmentSaveData
{
    public short movementPoints;

    public ActionResultsIdentifier actionIdentifier;

    public WantedHorseAilmentSaveData(WantedHorseAilment ailment) : base(ailment)
    {
        movementPoints = ailment.movementPoints;
        actionIdentifier = ailment.actionIdentifier;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new WantedHorseAilment(mapData, this);
    }
}
