//during move phase, players take random movements
//clarity cleanses
public class ConfuseAilment : BaseAilment
{
    /// <summary>
    /// Passing -1 gets special display handling at creation; other values count down one per
    /// successful confused move.
    /// </summary>
    public short confuseTimer;
    public short confuseTimerRemaining;

    public ConfuseAilment(MapData mapData, BoardObject target, short confuseTimer) 
        : base(mapData, AilmentCategoryIdentifier.Confuse, target)
    {
        this.confuseTimer = confuseTimer;
        this.confuseTimerRemaining = confuseTimer;

        //effects
        QuickBoardAct boardAct = new QuickBoardAct((int)target);
        // -1 is displayed as is, and any other value is displayed minus one. Because the countdown
        // below only removes at exactly 0, a timer of -1 decrements to -2, -3 and so on and is
        // never removed by this ailment.
        if (confuseTimerRemaining == -1)
        {
            new PlayAnimationEffects(boardAct, EffectsEvent.CreateAilment((int)target, this, confuseTimerRemaining, false));
        }
        else
        {
            new PlayAnimationEffects(boardAct, EffectsEvent.CreateAilment((int)target, this, confuseTimerRemaining - 1, false));
        }
        new PlayAnimationEffects(boardAct, EffectsEvent.Confuse((int)target));
    }

    public ConfuseAilment(MapData mapData, ConfuseAilmentSaveData saveData) 
        : base(mapData, AilmentCategoryIdentifier.Confuse, saveData)
    {
        confuseTimer = saveData.confuseTimer;
        confuseTimerRemaining = saveData.confuseTimerRemaining;

        //snap animation
        EffectsEvent.CreateAilment((int)target, this, confuseTimerRemaining, true);
    }

    public override AilmentSaveData CreateSaveData()
    {
        return new ConfuseAilmentSaveData(this);
    }

    //use for ailments that don't need to be a component
    //ailment should create code in this section, ailment specific, don't trigger effect here
    public override void ApplyAilment()
    {
        // While confused the target cannot act on its own; movement comes only from the random
        // steps below.
        target.canAct.QuickSetValue(false);
    }

    public override void PrePriority(Priority priority)
    {
        // Only the Move priority drives the confused step.
        if (priority != Priority.Move) return;

        //move player
        Tile randomTile;
        // With no free neighbouring tile within the target's moveable height, the step is skipped
        // entirely and the timer is not lowered.
        if (!target.currentPosition.GetValue().TryGetRandomFreeNeighboringTile(target.moveableHeight.GetValue(), out randomTile)) return;

        //move target
        PriorityBoardAct priorityBoardAct = new PriorityBoardAct((int)target, Priority.Move, false);
        new AdjustValueEffects(priorityBoardAct, this.target.currentPosition.CreateValueChangeObject(randomTile));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Move((int)target, randomTile));

        this.confuseTimerRemaining -= 1;

        // Removal or the display update goes into a FinalizeBoardAct, so it follows the move
        // queued in the priority act. Example: confuseTimer 2 moves and shows 1, then moves again,
        // reaches 0 and is removed.
        FinalizeBoardAct finalizeBoardAct = new FinalizeBoardAct((int)target);
        if (this.confuseTimerRemaining == 0)
        {
            new AdjustValueEffects(finalizeBoardAct, this.remove.CreateValueChangeObject(true));
        }
        else
        {
            new PlayAnimationEffects(finalizeBoardAct, EffectsEvent.UpdateAilment((int)target, this, this.confuseTimerRemaining, false));
            new PlayAnimationEffects(finalizeBoardAct, EffectsEvent.Confuse((int)target));
        }
    }
}
