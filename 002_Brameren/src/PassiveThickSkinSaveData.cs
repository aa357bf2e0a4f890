/// <summary>
/// Keeps the unlock flag and the byte survival chance, and recreates the skill through
/// AddPassive_ThickSkinByte so it reattaches to the board object with the same values.
/// </summary>
public class PassiveThickSkinSaveData : PassiveSkillAdditionSaveData
{
    #region Members

    public byte survivalChance;

    #endregion
    #region Methods

    public PassiveThickSkinSaveData(PassiveThickSkin addition) : base(addition)
    {
        this.survivalChance = addition.survivalChance;
    }

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_ThickSkinByte(boardObject, unlocked, survivalChance);
    }
    #endregion
}
