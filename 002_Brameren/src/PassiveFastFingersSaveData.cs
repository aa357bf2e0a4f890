/// <summary>
/// Copies the unlock flag and the byte reload chance. On load the Byte factory is used, so the
/// stored value is not converted again.
/// </summary>
public class PassiveFastFingersSaveData : PassiveSkillAdditionSaveData
{
    #region Members

    public byte reloadChance;

    #endregion
    #region Methods
    public PassiveFastFingersSaveData(PassiveFastFingers addition) : base(addition)
    {
        this.reloadChance = addition.reloadChance;
    }

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_FastFingersByte(boardObject, unlocked, reloadChance);
    }
    #endregion
}
