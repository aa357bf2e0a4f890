/// <summary>
/// Keeps the unlock flag and the extra arrow count, and hands both back to AddPassive_Fletcher when
/// loaded onto a board object.
/// </summary>
public class PassiveFletcherSaveData : PassiveSkillAdditionSaveData
{
    #region Members

    public short extraArrows;

    #endregion
    #region Methods
    public PassiveFletcherSaveData(PassiveFletcher addition) : base(addition)
    {
        this.extraArrows = addition.extraArrows;
    }

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_Fletcher(boardObject, unlocked, extraArrows);
    }
    #endregion
}
