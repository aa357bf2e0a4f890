/// <summary>
/// Gear addition holding only its gear index, with an empty Trigger override. Saving produces
/// PassiveCarrotSaveData.
/// </summary>
public class PassiveCarrot : GearAddition
{
    #region Methods

    public PassiveCarrot(BoardObject boardObject, int gearIndex) : base(boardObject, gearIndex)
    {
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveCarrotSaveData(this);
    }

    public override void Trigger()
    {
    }
    #endregion
}
