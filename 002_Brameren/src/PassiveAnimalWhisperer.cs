/// <summary>
/// Passive skill keyed "Hermit" that stores a prevent chance as a byte. Trigger does nothing, and
/// CreateSaveData copies the chance along with the unlock flag.
/// </summary>
public class PassiveAnimalWhisperer : PassiveSkillAddition
{
    #region Members

    public byte preventChance;

    #endregion
    #region Methods
    public PassiveAnimalWhisperer(BoardObject boardObject, bool unlocked, byte preventChance) : base(boardObject, unlocked, "Hermit")
    {
        this.preventChance = preventChance;
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveAnimalWhispererSaveData(this);
    }

    public override void Trigger()
    {
    }
    #endregion
}
