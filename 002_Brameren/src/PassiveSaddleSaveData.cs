/// <summary>
/// Keeps the gear index and recreates a PassiveSaddle on the board object when loaded.
/// </summary>
public class PassiveSaddleSaveData : GearAdditionSaveData
{
    #region Methods

    public PassiveSaddleSaveData(PassiveSaddle addition) : base(addition)
    {}

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_Saddle(boardObject, gearIndex);
    }
    #endregion
}
