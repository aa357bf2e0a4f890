/// <summary>
/// Passive skill keyed "Desperado" holding a byte reload chance, which the factory converts when
/// the skill is created from a float. Trigger is empty.
/// </summary>
public class PassiveFastFingers : PassiveSkillAddition
{
    #region Members

    public byte reloadChance;

    #endregion
    #region Methods

    public PassiveFastFingers(BoardObject boardObject, bool unlocked, byte reloadChance) : base(boardObject, unlocked, "Desperado")
    {
        this.reloadChance = reloadChance;
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveFastFingersSaveData(this);
    }

    public override void Trigger()
    {
    }
    #endregion
}
