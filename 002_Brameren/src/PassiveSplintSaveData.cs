/// <summary>
/// Stores only the gear index and rebuilds the splint for that index when loaded onto a board
/// object.
/// </summary>
public class PassiveSplintSaveData : GearAdditionSaveData
{
    #region Methods
    public PassiveSplintSaveData(PassiveSplint addition) : base(addition)
    {
    }

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_Splint(boardObject, gearIndex);
    }
    #endregion
}
