/// <summary>
/// Holds the unlock flag and the byte avoid chance, restored through the Byte factory so the saved
/// chance is used unchanged.
/// </summary>
public class PassiveLightFootSaveData : PassiveSkillAdditionSaveData
{
    #region Members

    public byte avoidChance;

    #endregion
    #region Methods

    public PassiveLightFootSaveData(PassiveLightFoot addition) : base(addition)
    {
        this.avoidChance = addition.avoidChance;
    }

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_LightFootByte(boardObject, unlocked, avoidChance);
    }
    #endregion
}
