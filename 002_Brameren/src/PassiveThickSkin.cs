/// <summary>
/// Passive skill keyed "Demolitionist" that stores a byte survival chance. The chance arrives
/// either directly or after FloatToByteChanceValue in the float factory. Trigger is empty.
/// </summary>
public class PassiveThickSkin : PassiveSkillAddition
{
    #region Members

    public byte survivalChance;

    #endregion
    #region Methods

    public PassiveThickSkin(BoardObject boardObject, bool unlocked, byte survivalChance) : base(boardObject, unlocked, "Demolitionist")
    {
        this.survivalChance = survivalChance;
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveThickSkinSaveData(this);
    }

    public override void Trigger()
    {
    }
    #endregion
}
