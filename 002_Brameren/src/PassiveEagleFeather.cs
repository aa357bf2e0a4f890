/// <summary>
/// Gear addition whose prevent chance is set at construction from the float 1 through
/// FloatToByteChanceValue, not from an argument. Trigger is empty.
/// </summary>
public class PassiveEagleFeather : GearAddition
{
    #region Members

    public byte preventChance;

    #endregion
    #region Methods
    public PassiveEagleFeather(BoardObject boardObject, int gearIndex) : base(boardObject, gearIndex)
    {
        this.preventChance = MathUtils.FloatToByteChanceValue(1);
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveEagleFeatherSaveData(this);
    }

    public override void Trigger()
    {
    }
    #endregion
}
