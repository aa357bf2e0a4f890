/// <summary>
/// Saves no fields of its own. Loading simply attaches a new PassiveMeatSlab to the board object.
/// </summary>
public class PassiveMeatSlabSaveData : AdditionSaveData
{
    #region Methods

    public PassiveMeatSlabSaveData(PassiveMeatSlab addition) : base(addition)
    {}

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_MeatSlab(boardObject);
    }
    #endregion
}
