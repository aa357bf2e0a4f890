/// <summary>
/// Passive skill keyed "Thief" storing a byte swindle chance set at construction. Like the other
/// passive skills, its Trigger does nothing.
/// </summary>
public class PassiveSwindle : PassiveSkillAddition
{
    #region Members

    public byte swindleChance;

    #endregion
    #region Methods

    public PassiveSwindle(BoardObject boardObject, bool unlocked, byte swindleChance) : base(boardObject, unlocked, "Thief")
    {
        this.swindleChance = swindleChance;
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveSwindleSaveData(this);
    }

    public override void Trigger()
    {
    }
    #endregion
}
