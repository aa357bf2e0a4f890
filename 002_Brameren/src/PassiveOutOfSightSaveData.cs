/// <summary>
/// Saves the unlock flag and the turn count, and passes both back to AddPassive_OutOfSight, which
/// reattaches the skill to the board object.
/// </summary>
public class PassiveOutOfSightSaveData : PassiveSkillAdditionSaveData
{
    #region Members

    public short turnOutOfSight;

    #endregion
    #region Methods

    public PassiveOutOfSightSaveData(PassiveOutOfSight addition) : base(addition)
    {
        this.turnOutOfSight = addition.turnOutOfSight;
    }

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_OutOfSight(boardObject, unlocked, turnOutOfSight);
    }
    #endregion
}
