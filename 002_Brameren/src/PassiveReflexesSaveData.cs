/// <summary>
/// Stores the unlock flag and the byte chance, and rebuilds the skill with AddPassive_ReflexesByte,
/// skipping the float conversion.
/// </summary>
public class PassiveReflexesSaveData : PassiveSkillAdditionSaveData
{
    #region Members

    public byte reflexChance;

    #endregion
    #region Methods

    public PassiveReflexesSaveData(PassiveReflexes addition) : base(addition)
    {
        this.reflexChance = addition.reflexChance;
    }

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_ReflexesByte(boardObject, unlocked, reflexChance);
    }
    #endregion
}
