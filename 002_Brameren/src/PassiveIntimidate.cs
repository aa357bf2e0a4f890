/// <summary>
/// Passive skill keyed "Marauder" that carries nothing beyond the unlock flag. Its Trigger is
/// empty.
/// </summary>
public class PassiveIntimidate : PassiveSkillAddition
{
    #region Members
    #endregion
    #region Methods
    public PassiveIntimidate(BoardObject boardObject, bool unlocked) : base(boardObject, unlocked, "Marauder")
    {
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveIntimidateSaveData(this);
    }

    public override void Trigger()
    {
    }
    #endregion
}
