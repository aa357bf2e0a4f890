/// <summary>
/// Addition with no fields of its own, derived straight from BoardObjectAddition rather than from
/// the gear or skill bases. Trigger is empty.
/// </summary>
public class PassiveMeatSlab : BoardObjectAddition
{
    #region Methods
    public PassiveMeatSlab(BoardObject boardObject) : base(boardObject)
    {
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveMeatSlabSaveData(this);
    }

    public override void Trigger()
    {
    }
    #endregion
}
