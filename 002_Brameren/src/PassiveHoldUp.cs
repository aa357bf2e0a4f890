/// <summary>
/// Passive skill keyed "Bandit" whose payout percentage stays a float, unlike the byte chances of
/// several other skills. Trigger is empty.
/// </summary>
public class PassiveHoldUp : PassiveSkillAddition
{
    #region Members

    public float payoutPercentage;

    #endregion
    #region Methods

    public PassiveHoldUp(BoardObject boardObject, bool unlocked, float payoutPercentage) : base(boardObject, unlocked, "Bandit")
    {
        this.payoutPercentage = payoutPercentage;
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveHoldupSaveData(this);
    }

    public override void Trigger()
    {
    }
    #endregion
}
