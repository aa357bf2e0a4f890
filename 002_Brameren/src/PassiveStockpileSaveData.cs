/// <summary>
/// Copies the unlock flag and the byte pickup chance. On load it restores them through
/// AddPassive_StockpileByte, which also attaches the skill to the board object.
/// </summary>
public class PassiveStockpileSaveData : PassiveSkillAdditionSaveData
{
    #region Members

    public byte pickupChance;

    #endregion
    #region Methods

    public PassiveStockpileSaveData(PassiveStockpile addition) : base(addition)
    {
        this.pickupChance = addition.pickupChance;
    }

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_StockpileByte(boardObject, unlocked, pickupChance);
    }
    #endregion
}
