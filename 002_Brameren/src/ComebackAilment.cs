/// <summary>
/// add comeback damage to targets
/// affect: BurningExitSkill
/// </summary>
public class ComebackAilment : BaseAilment
{
    /// <summary>
    /// Counted in EndRound phases only.
    /// </summary>
    public short duration;

    public ComebackAilment(MapData mapData, BoardObject target, short duration) 
        : base(mapData, AilmentCategoryIdentifier.Other, target)
    {
        this.duration = duration;
    }

    public ComebackAilment(MapData mapData, ComebackAilmentSaveData saveData) 
        : base(mapData, AilmentCategoryIdentifier.Other, saveData)
    {
        duration = saveData.duration;
    }

    /// <summary>
    /// The check is made in PrePriority at the EndRound phase.
    /// </summary>
    public override void PrePriority(Priority priority)
    {
        //only check at the end of the round
        if ((int)priority == (int)Priority.EndRound)
        {
            //lower duration and remove
            this.duration -= 1;

            //done, remove
            if (this.duration <= 0)
            {
                PriorityBoardAct boardAct = new PriorityBoardAct((int)target, Priority.EndRound);
                new AdjustValueEffects(boardAct, this.remove.CreateValueChangeObject(true));
            }
        }
    }

    public override AilmentSaveData CreateSaveData()
    {
        return new ComebackAilmentSaveData(this);
    }
}
