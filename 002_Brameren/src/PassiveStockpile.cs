/// <summary>
/// Passive skill keyed "Bomber" with a byte pickup chance, which is converted from a float only
/// when built through AddPassive_Stockpile. Trigger is empty.
/// </summary>
public class PassiveStockpile : PassiveSkillAddition
{
    #region Members

    public byte pickupChance;

    #endregion
    #region Methods
    public PassiveStockpile(BoardObject boardObject, bool unlocked, byte pickupChance) : base(boardObject, unlocked, "Bomber")
    {
        this.pickupChance = pickupChance;
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveStockpileSaveData(this);
    }

    public override void Trigger()
    {
    }
    #endregion
}
