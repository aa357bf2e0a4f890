/// <summary>
/// Copies the unlock flag and the byte chance at save time. On load it goes through
/// AddPassive_NotoriousByte to skip a second conversion.
/// </summary>
public class PassiveNotoriousSaveData : PassiveSkillAdditionSaveData
{
    #region Members

    public byte notoriousChance;

    #endregion
    #region Methods

    public PassiveNotoriousSaveData(PassiveNotorious addition) : base(addition)
    {
        this.notoriousChance = addition.notoriousChance;
    }

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_NotoriousByte(boardObject, unlocked, notoriousChance);
    }
    #endregion
}
