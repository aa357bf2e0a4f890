/// <summary>
/// Gear addition carrying only its gear index. Its Trigger override is empty, and saving yields
/// PassiveSaddleSaveData.
/// </summary>
public class PassiveSaddle : GearAddition
{
    #region Methods
    public PassiveSaddle(BoardObject boardObject, int gearIndex) : base(boardObject, gearIndex)
    {
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveSaddleSaveData(this);
    }

    public override void Trigger()
    {}
    #endregion
}
