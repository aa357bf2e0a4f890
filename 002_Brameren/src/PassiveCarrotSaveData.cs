/// <summary>
/// Carries just the gear index and rebuilds a PassiveCarrot on the board object when loaded.
/// </summary>
public class PassiveCarrotSaveData : GearAdditionSaveData
{
    #region Methods

    public PassiveCarrotSaveData(PassiveCarrot addition): base(addition)
    {}

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_Carrot(boardObject, gearIndex);
    }
    #endregion
}
