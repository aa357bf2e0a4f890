/// <summary>
/// Saves the unlock flag and the swindle chance. Loading reuses the stored byte through
/// AddPassive_SwindleByte rather than the float overload.
/// </summary>
public class PassiveSwindleSaveData : PassiveSkillAdditionSaveData
{
    #region Members

    public byte swindleChance;

    #endregion
    #region Methods

    public PassiveSwindleSaveData(PassiveSwindle addition) : base(addition)
    {
        this.swindleChance = addition.swindleChance;
    }

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_SwindleByte(boardObject, unlocked, swindleChance);
    }
    #endregion
}
