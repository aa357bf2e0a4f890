/// <summary>
/// Persists only the inherited unlock flag and recreates the skill from it through
/// AddPassive_Intimidate on load.
/// </summary>
public class PassiveIntimidateSaveData : PassiveSkillAdditionSaveData
{
    #region Members
    #endregion
    #region Methods

    public PassiveIntimidateSaveData(PassiveIntimidate addition) : base(addition)
    {
    }

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_Intimidate(boardObject, unlocked);
    }
    #endregion
}
