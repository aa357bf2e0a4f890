/*
 * Bleed lowers deathTimerRemaining once per AilmentsEarly priority and plays the bleed animation
 * on every tick. When the timer reaches zero, it queues a Death interaction from the target to
 * every bleeding source. For a non-Ghost player target it also queues a Score interaction from
 * each source. LowerDeathTimer runs the same countdown on demand, using the caller's board act and
 * without Score interactions. The source list starts with one object and is rebuilt from saved ids
 * on load.
 */
using System.Collections.Generic;


//at certain interval takes damage at the start of every round
public class BleedAilment : BaseAilment
{
    /// <summary>
    /// Every entry receives a Death interaction from the target when the timer expires.
    /// </summary>
    public List<BoardObject> bleedingSources;
    public short deathTimer;
    public short deathTimerRemaining;

    public BleedAilment(MapData mapData, BoardObject target, BoardObject bleedingSource, short deathTimer) 
        : base(mapData, AilmentCategoryIdentifier.Bleed, target)
    {
        this.bleedingSources = new List<BoardObject>() { bleedingSource };
        this.deathTimer = deathTimer;
        deathTimerRemaining = deathTimer;

        //effects
        QuickBoardAct boardAct = new QuickBoardAct((int)target);
        // Shows one less than the remaining count. With deathTimer 3 the display reads 2, the
        // value left after the next AilmentsEarly tick; the save-data constructor instead shows
        // the stored remaining value.
        new PlayAnimationEffects(boardAct, EffectsEvent.CreateAilment((int)target, this, deathTimerRemaining - 1, false));
        new PlayAnimationEffects(boardAct, EffectsEvent.Bleed((int)target));
    }

    public BleedAilment(MapData mapData, BleedAilmentSaveData saveData) 
        : base(mapData, AilmentCategoryIdentifier.Bleed, saveData)
    {
        bleedingSources = new List<BoardObject>();
        foreach(int bs in saveData.bleedingSources)
        {
            // Each saved int id is turned back into a BoardObject by cast, keeping the saved
            // order.
            bleedingSources.Add((BoardObject)bs);
        }
        deathTimer = saveData.deathTimer;
        deathTimerRemaining = saveData.deathTimerRemaining;

        //snap animation
        EffectsEvent.CreateAilment((int)target, this, deathTimerRemaining, true);
    }

    public override AilmentSaveData CreateSaveData()
    {
        return new BleedAilmentSaveData(this);
    }

    public override void PrePriority(Priority priority)
    {
        if (priority != Priority.AilmentsEarly) return;

        // The new animation list and bleed animation are queued before the timer guard, so they
        // play every tick even after the timer has reached zero.
        PriorityBoardAct priorityBoardAct = new PriorityBoardAct((int)target, Priority.AilmentsEarly);
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Bleed((int)target));

        // Stops the timer at zero so it never goes negative and Death is not queued again on later
        // ticks.
        if (this.deathTimerRemaining <= 0)
        {
            return;
        }

        this.deathTimerRemaining -= 1;

        // Example: remaining 1 becomes 0 and queues Death for each source; remaining 3 becomes 2
        // and only updates the display to 2.
        if (this.deathTimerRemaining == 0)
        {
            foreach (var bs in this.bleedingSources)
            {
                SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.AddInteraction(this.target, bs, ActionSettingsIdentifier.Death);
                //dying player interaction for tracking stats
                if(target is PlayerObject && (target as PlayerObject).classData.playerClass != PlayerClassIdentifier.Ghost)
                {
                    SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.AddInteraction(bs, target, ActionSettingsIdentifier.Score);
                }
            }
        }
        else
        {
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.UpdateAilment((int)target, this, this.deathTimerRemaining, false));
        }
    }

    /// <summary>
    /// Decrements the same counter outside the priority cycle with the same zero guard, so repeated
    /// calls past zero do nothing.
    /// </summary>
    public void LowerDeathTimer(NewBoardAct boardAct)
    {
        if (this.deathTimerRemaining <= 0)
        {
            return;
        }
        
        this.deathTimerRemaining -= 1;

        if (this.deathTimerRemaining == 0)
        {
            foreach (var bs in this.bleedingSources)
            {
                SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.AddInteraction(this.target, bs, ActionSettingsIdentifier.Death);
            }
        }
        else
        {
            new PlayAnimationEffects(boardAct, EffectsEvent.UpdateAilment((int)target, this, this.deathTimerRemaining, false));
        }
    }
}
