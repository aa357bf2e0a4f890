/// <summary>
/// Saves only the gear index, so loading rebuilds the gloves bound to the same gear slot on the
/// board object.
/// </summary>
public class PassiveQuickDrawGlovesSaveData : GearAdditionSaveData
{
    #region Methods

    public PassiveQuickDrawGlovesSaveData(PassiveQuickDrawGloves addition) : base(addition)
    {}

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_QuickDrawGloves(boardObject, gearIndex);
    }
    #endregion
}
