/// <summary>
/// Saves only the gear index. The prevent chance is recomputed by the constructor when the loader
/// rebuilds the feather.
/// </summary>
public class PassiveEagleFeatherSaveData : GearAdditionSaveData
{
    #region Methods

    public PassiveEagleFeatherSaveData(PassiveEagleFeather addition) : base(addition)
    {
    }

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_EagleFeather(boardObject, gearIndex);
    }
    #endregion
}
