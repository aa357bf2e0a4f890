/// <summary>
/// Passive skill keyed "Outlaw" holding a byte notorious chance, which AddPassive_Notorious
/// converts from a float when needed. Trigger is empty.
/// </summary>
public class PassiveNotorious : PassiveSkillAddition
{
    #region Members

    public byte notoriousChance;

    #endregion
    #region Methods

    public PassiveNotorious(BoardObject boardObject, bool unlocked, byte notoriousChance) : base(boardObject, unlocked, "Outlaw")
    {
        this.notoriousChance = notoriousChance;
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveNotoriousSaveData(this);
    }

    public override void Trigger()
    {
    }
    #endregion
}
