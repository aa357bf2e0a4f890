/// <summary>
/// Save-data base for passive skills that copies the unlock flag for the loader to pass back to its
/// factory.
/// </summary>
public abstract class PassiveSkillAdditionSaveData : AdditionSaveData
{
    #region Members

    public bool unlocked;

    #endregion
    #region Methods

    public PassiveSkillAdditionSaveData(PassiveSkillAddition addition) : base(addition)
    {
        this.unlocked = addition.unlocked;
    }
    #endregion
}
