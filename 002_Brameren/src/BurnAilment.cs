/*
 * Burn lowers deathTimerRemaining once per AilmentsEarly priority and plays the burn animation
 * each time. When the count reaches exactly zero, it queues a Death interaction from the target to
 * its single source. Otherwise it shows the new count.
 */
using System.Linq;

//at certain interval takes damage at the start of every round
//cleansed from fortune teller self heal
public class BurnAilment : BaseAilment
{
    public BoardObject source;
    public short deathTimer;
    public short deathTimerRemaining;

    public BurnAilment(MapData mapData, BoardObject target, BoardObject source, short deathTimer) 
        : base(mapData, AilmentCategoryIdentifier.Burn, target)
    {
        this.source = source;
        this.deathTimer = deathTimer;
        this.deathTimerRemaining = deathTimer;

        //effects
        QuickBoardAct boardAct = new QuickBoardAct((int)target);
        // Displays one less than the remaining count, so deathTimer 2 shows 1, the value after the
        // next tick.
        new PlayAnimationEffects(boardAct, EffectsEvent.CreateAilment((int)target, this, deathTimerRemaining - 1, false));
        new PlayAnimationEffects(boardAct, EffectsEvent.Burn((int)target));
    }

    public BurnAilment(MapData mapData, BurnAilmentSaveData saveData) 
        : base(mapData, AilmentCategoryIdentifier.Burn, saveData)
    {
        source = mapData.GetBoardObject(saveData.sourceUniqueIdentifier);
        deathTimer = saveData.deathTimer;
        deathTimerRemaining = saveData.deathTimerRemaining;

        //snap animation
        EffectsEvent.CreateAilment((int)target, this, deathTimerRemaining, true);
    }

    public override AilmentSaveData CreateSaveData()
    {
        return new BurnAilmentSaveData(this);
    }

    public override void PrePriority(Priority priority)
    {
        if (priority != Priority.AilmentsEarly) return;

        PriorityBoardAct priorityBoardAct = new PriorityBoardAct((int)target, Priority.AilmentsEarly);
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Burn((int)target));

        // There is no zero guard here, so after reaching zero later ticks take the count negative;
        // the equality check below keeps Death from being queued again.
        this.deathTimerRemaining -= 1;

        // Example: deathTimer 2 gives 1 on the first tick with a display update, then 0 on the
        // second, which queues Death from target to source.
        if (this.deathTimerRemaining == 0)
        {
            SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.AddInteraction(this.target, this.source, ActionSettingsIdentifier.Death);
        }
        else
        {
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.UpdateAilment((int)target, this, this.deathTimerRemaining, false));
        }
    }
}
