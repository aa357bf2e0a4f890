/// <summary>
/// Passive skill keyed "Pugilist" storing a byte chance, which the factories pass in under the name
/// survivalChance. Trigger is empty.
/// </summary>
public class PassiveReflexes : PassiveSkillAddition
{
    #region Members

    public byte reflexChance;

    #endregion
    #region Methods
    public PassiveReflexes(BoardObject boardObject, bool unlocked, byte reflexChance) : base(boardObject, unlocked, "Pugilist")
    {
        this.reflexChance = reflexChance;
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveReflexesSaveData(this);
    }

    public override void Trigger()
    {
    }
    #endregion
}
