/// <summary>
/// Passive skill keyed "Survivalist" that stores a count of extra arrows as a short, passed in
/// without conversion. Trigger does nothing.
/// </summary>
public class PassiveFletcher : PassiveSkillAddition
{
    #region Members

    public short extraArrows;

    #endregion
    #region Methods

    public PassiveFletcher(BoardObject boardObject, bool unlocked, short extraArrows) : base(boardObject, unlocked, "Survivalist")
    {
        this.extraArrows = extraArrows;
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveFletcherSaveData(this);
    }

    public override void Trigger()
    {
    }
    #endregion
}
