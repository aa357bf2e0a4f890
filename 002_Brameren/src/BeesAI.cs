/*
 * Drives a bee swarm that, once triggered, steps one tile per turn along a path toward an angered
 * target. A CustomTrigger interaction picks that target, the nearest player object ignoring the
 * animal whisperer, and queues an immediate QuickBoardAct step. During the Move priority,
 * PrePriority queues a PriorityBoardAct step. The moved flag ties the two together:
 * HandleInteraction skips its step once moved is set, and PrePriority sets it after every step and
 * clears it only when the target is gone.
 */
using LinqExtensions;
using System.Collections.Generic;
using UnityEngine;

public class BeesAI : HazardAIAction
{
    public BoardObject angeredObject;
    /// <summary>
    /// Not saved; both constructors start it as false.
    /// </summary>
    private bool moved;

    public BeesAI(
       MapData mapData,
       HazardObject hazardObject)
           : base(
                 mapData,
                 hazardObject)
    {
        this.moved = false;
    }

    public BeesAI(
       MapData mapData,
       HazardObject hazardObject,
       BeesAISaveData saveData)
           : base(
                 mapData,
                 hazardObject,
                 saveData)
    {
        // Resolves the stored identifier back to a live board object on the map.
        this.angeredObject = mapData.GetBoardObject(
            saveData.angeredObjectID);
        this.moved = false;
    }

    public override void HandleInteraction(
        BoardObject interactor,
        CategoryType categoryType,
        List<InteractionData> interactionData)
    {
        if (categoryType != CategoryType.CustomTrigger)
        {
            return;
        }
        // A target whose current position is null no longer counts, so a new nearest player is
        // chosen.
        if (this.angeredObject == null || this.angeredObject.currentPosition.GetValue() == null)
        {
            this.angeredObject = this.target.currentPosition
                .GetValue()
                .GetNearestPlayerObjectIgnoringAnimalWhisperer(this.mapData);
        }
        if (this.angeredObject == null)
        {
            return;
        }

        if (!this.moved)
        {
            PathCalculator pathCalculator = new PathCalculator();
            List<NodeInfo> nodeinfos = null;
            if (!pathCalculator.TryGetPathInList(
                this.target.currentPosition.GetValue(),
                this.angeredObject.currentPosition.GetValue(),
                this.target.moveableHeight.GetValue(),
                false,
                out nodeinfos))
            {
                return;
            }
            // Index 0 of the path is the starting tile, so fewer than two nodes leaves no step to
            // take.
            if (nodeinfos.Count <= 1)
            {
                return;
            }
            this.moved = true;
            Tile newPosition = nodeinfos[1].node as Tile;
            Tile startPos = this.target.currentPosition.GetValue();

            QuickBoardAct move = new QuickBoardAct((int)this.target, false);
            move.SetPreventivePreset_Move(startPos, newPosition);
            new AdjustValueEffects(move, this.target.currentPosition.CreateValueChangeObject(newPosition));
            new PlayAnimationEffects(move, EffectsEvent.Move((int) this.target, newPosition));
        }
    }

    public override void PrePriority(Priority priority)
    {
        if (priority != Priority.Move)
        {
            return;
        }
        // Losing the target also re-arms the trigger step in HandleInteraction.
        if (this.angeredObject == null || this.angeredObject.currentPosition.GetValue() == null)
        {
            this.moved = false;
            return;
        }
        PathCalculator pathCalculator = new PathCalculator();
        List<NodeInfo> nodeinfos = null;
        if (!pathCalculator.TryGetPathInList(
            this.target.currentPosition.GetValue(),
            this.angeredObject.currentPosition.GetValue(),
            this.target.moveableHeight.GetValue(),
            false,
            out nodeinfos))
        {
            return;
        }
        if (nodeinfos.Count <= 1)
        {
            return;
        }
        this.moved = true;
        Tile newPosition = nodeinfos[1].node as Tile;
        Tile startPos = this.target.currentPosition.GetValue();

        // Same one-tile step as in HandleInteraction, but tied to Priority.Move.
        PriorityBoardAct move = new PriorityBoardAct((int)this.target, Priority.Move, false);
        move.SetPreventivePreset_Move(startPos, newPosition);
        new AdjustValueEffects(move, this.target.currentPosition.CreateValueChangeObject(newPosition));
        new PlayAnimationEffects(move, EffectsEvent.Move((int) this.target, newPosition));
    }

    public override HazardAISaveData CreateSaveDataSub()
    {
        return new BeesAISaveData(this);
    }
}
