/// <summary>
/// Save-data base for gear additions that copies the gear index so the same slot can be rebuilt.
/// </summary>
public abstract class GearAdditionSaveData : AdditionSaveData
{
    #region Members

    public int gearIndex;

    #endregion
    #region Methods
    public GearAdditionSaveData(GearAddition addition) : base(addition)
    {
        this.gearIndex = addition.gearIndex;
    }
    #endregion
}
