/*
 * Base for a queued board action tied to one board object by ID. Effects attach themselves in
 * their constructors and run in insertion order on Perform, and acts link into a chain through
 * followupAct. Blocking checks decide whether this act is skipped in favour of its followup, while
 * preventive checks only make CanPerform fail. Each preset replaces both lists with standard
 * checks on the object's live state.
 */
using System.Collections.Generic;
using static LinqExtensions.LinqExtensions;

public abstract class NewBoardAct
{
    public int boardObjectID;
    public NewBoardAct followupAct;
    public List<NewBoardActEffects> boardActEffects;
    public List<PreventiveChecks> preventiveChecks;
    public List<PreventiveChecks> blockingChecks;

    public NewBoardAct(int boardObjectIdentifier)
    {
        boardObjectID = boardObjectIdentifier;
        boardActEffects = new List<NewBoardActEffects>();
        preventiveChecks = new List<PreventiveChecks>();
        blockingChecks = new List<PreventiveChecks>();
    }

    /// <summary>
    /// Walks the followup chain to the first act whose blocking checks all pass. For example, if
    /// act A is blocked and its followup B is not, the result is B. If the chain ends while still
    /// blocked, the result is false with a null act.
    /// </summary>
    public bool TryGetFirstNonBlocked(out NewBoardAct boardAct)
    {
        if (!blockingChecks.AnySafe(i => !i.IsValid()))
        {
            boardAct = this;
            return true;
        }
        else
        {
            if (followupAct == null)
            {
                boardAct = null;
                return false;
            }

            return followupAct.TryGetFirstNonBlocked(out boardAct);
        }
    }

    /// <summary>
    /// Blocking and preventive checks are evaluated anew on each call, so the outcome can change
    /// between calls as the object's variables change.
    /// </summary>
    public virtual bool CanPerform()
    {
        if (blockingChecks.AnySafe(i => !i.IsValid()))
            return false;

        if (preventiveChecks.AnySafe(i => !i.IsValid()))
            return false;

        return true;
    }

    public virtual void Perform()
    {
        foreach (var effect in boardActEffects)
        {
            effect.Perform();
        }
    }

    public bool TryGetFollowupAct(out NewBoardAct followupAct)
    {
        followupAct = this.followupAct;
        return followupAct != null;
    }

    //-----------------------Presets---------------------------//

    public void SetPreventivePreset_Death()
    {
        // Death preset: the act is blocked once the object is dead or marked for removal.
        preventiveChecks.Clear();
        blockingChecks.Clear();
        blockingChecks.Add(new LateVariableEqualsCheck<bool>(((BoardObject)boardObjectID).dead, false));
        blockingChecks.Add(new LateVariableEqualsCheck<bool>(((BoardObject)boardObjectID).remove, false));
    }

    public void SetPreventivePreset_Reload()
    {
        // Reload preset: adds a required canAct of true to the death checks.
        preventiveChecks.Clear();
        blockingChecks.Clear();
        blockingChecks.Add(new LateVariableEqualsCheck<bool>(((BoardObject)boardObjectID).dead, false));
        blockingChecks.Add(new LateVariableEqualsCheck<bool>(((BoardObject)boardObjectID).remove, false));
        blockingChecks.Add(new LateVariableEqualsCheck<bool>(((BoardObject)boardObjectID).canAct, true));
    }

    public void SetPreventivePreset_Shoot(Tile currentTile)
    {
        // Shoot preset: also blocks when the object is no longer on currentTile at check time.
        preventiveChecks.Clear();
        blockingChecks.Clear();
        blockingChecks.Add(new LateVariableEqualsCheck<Tile>(((BoardObject)boardObjectID).currentPosition, currentTile));
        blockingChecks.Add(new LateVariableEqualsCheck<bool>(((BoardObject)boardObjectID).dead, false));
        blockingChecks.Add(new LateVariableEqualsCheck<bool>(((BoardObject)boardObjectID).remove, false));
        blockingChecks.Add(new LateVariableEqualsCheck<bool>(((BoardObject)boardObjectID).canAct, true));
    }

    public void SetPreventivePreset_Move(Tile currentTile, Tile moveTile, int extraMoveableHeight = 0)
    {
        // The tile check on moveTile is preventive, so a blocked destination only stops this act.
        // A changed position, or losing canMove or canAct, skips to the followup instead.
        preventiveChecks.Clear();
        preventiveChecks.Add(new TileBlockingCheck(boardObjectID, moveTile, extraMoveableHeight));

        blockingChecks.Clear();
        blockingChecks.Add(new LateVariableEqualsCheck<Tile>(((BoardObject)boardObjectID).currentPosition, currentTile));
        blockingChecks.Add(new LateVariableEqualsCheck<bool>(((BoardObject)boardObjectID).canMove, true));
        blockingChecks.Add(new LateVariableEqualsCheck<bool>(((BoardObject)boardObjectID).canAct, true));
    }

    public void SetPreventivePreset_Knockback(Tile currentTile, Tile moveTile)
    {
        // Only the position check blocks here; there are no dead, remove or canAct checks.
        preventiveChecks.Clear();
        preventiveChecks.Add(new TileBlockingCheck(boardObjectID, moveTile, 0));
        blockingChecks.Clear();
        blockingChecks.Add(new LateVariableEqualsCheck<Tile>(((BoardObject)boardObjectID).currentPosition, currentTile));
    }
}
