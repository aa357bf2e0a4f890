/// <summary>
/// Passive skill keyed "Trapper" storing a byte avoid chance, which the float factory converts
/// before construction. Trigger does nothing.
/// </summary>
public class PassiveLightFoot : PassiveSkillAddition
{
    #region Members

    public byte avoidChance;

    #endregion
    #region Methods

    public PassiveLightFoot(BoardObject boardObject, bool unlocked, byte avoidChance) : base(boardObject, unlocked, "Trapper")
    {
        this.avoidChance = avoidChance;
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveLightFootSaveData(this);
    }

    public override void Trigger()
    {
    }
    #endregion
}
