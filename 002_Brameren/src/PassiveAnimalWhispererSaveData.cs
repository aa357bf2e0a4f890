/// <summary>
/// Saves the unlock flag and the byte prevent chance. LoadSaveData rebuilds the skill through the
/// Byte factory, which also attaches it to the given board object.
/// </summary>
public class PassiveAnimalWhispererSaveData : PassiveSkillAdditionSaveData
{
    #region Members

    public byte preventChance;

    #endregion
    #region Methods

    public PassiveAnimalWhispererSaveData(PassiveAnimalWhisperer addition) : base(addition)
    {
        this.preventChance = addition.preventChance;
    }

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_AnimalWhispererByte(boardObject, unlocked, preventChance);
    }
    #endregion
}
