/// <summary>
/// Saves the unlock flag and the float payout percentage. Loading passes them to AddPassive_Holdup,
/// the only factory for this skill, which has no byte form.
/// </summary>
public class PassiveHoldupSaveData : PassiveSkillAdditionSaveData
{
    #region Members

    public float payoutPercentage;

    #endregion
    #region Methods

    public PassiveHoldupSaveData(PassiveHoldUp addition) : base(addition)
    {
        this.payoutPercentage = addition.payoutPercentage;
    }

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_Holdup(boardObject, unlocked, payoutPercentage);
    }
    #endregion
}
