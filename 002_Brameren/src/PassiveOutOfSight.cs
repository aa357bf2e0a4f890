/// <summary>
/// Passive skill keyed "Sniper" storing a turn count as a short, with no conversion. Its Trigger
/// override does nothing.
/// </summary>
public class PassiveOutOfSight : PassiveSkillAddition
{
    #region Members

    public short turnOutOfSight;

    #endregion
    #region Methods

    public PassiveOutOfSight(BoardObject boardObject, bool unlocked, short turnOutOfSight) : base(boardObject, unlocked, "Sniper")
    {
        this.turnOutOfSight = turnOutOfSight;
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveOutOfSightSaveData(this);
    }

    public override void Trigger()
    {
    }
    #endregion
}
