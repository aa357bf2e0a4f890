/*
 * Drives a horse that, on each Move priority, walks one tile toward a randomly chosen carrot
 * carrier and otherwise wanders to a random free neighbour. Reaching a tile next to the carrier
 * counts as success, so the horse stops there instead of wandering. Carrot steps are queued as
 * QuickBoardAct and wandering steps as Move-priority PriorityBoardAct.
 */
using LinqExtensions;
using System.Collections.Generic;

public class HorseAI : HelperAIAction
{
    public HorseAI(
        MapData mapData,
        HelperObject helperObject)
            : base(
                  mapData,
                  helperObject)
    {
    }

    public HorseAI(
        MapData mapData,
        HelperObject helperObject,
        HorseAISaveData saveData)
            : base(
                  mapData,
                  helperObject,
                  saveData)
    {
    }

    public override void PrePriority(Priority priority)
    {
        if (priority != Priority.Move)
        {
            return;
        }

        // Wandering only happens when there is no carrier or no usable path to it.
        if (TryMoveCarrotCarrier())
        {
            return;
        }

        TryMoveNeighbouringTile();
    }

    private bool TryMoveCarrotCarrier()
    {
        PassiveCarrot passive;
        // Carriers are board objects holding a PassiveCarrot addition; one is picked at random,
        // not the nearest.
        List<BoardObject> carrotCarriers = this.mapData.boardObjects.
            WhereSafeList(i => i.ContainsAddition(out passive));

        if (carrotCarriers.Count == 0)
        {
            return false;
        }

        BoardObject carriedCarrot = carrotCarriers[BPRandom.Next(carrotCarriers.Count)];
        Tile carrotTile = carriedCarrot.currentPosition.GetValue();
        Tile thisTile = target.currentPosition.GetValue();

        // Already adjacent: reports success without moving, which also prevents the random wander.
        if (carrotTile.neighboringTiles.Contains(thisTile))
        {
            return true;
        }

        PathCalculator pathCalculator = new PathCalculator();
        List<NodeInfo> path;
        if (!pathCalculator.TryGetPathInList(
            thisTile,
            carrotTile,
            this.target.moveableHeight.GetValue(),
            false,
            out path))
        {
            return false;
        }

        // Path index 0 is the horse's own tile, so a path of fewer than two nodes has no step to
        // take.
        if (path.Count < 2)
        {
            return false;
        }

        Tile startPosition = path[0].node as Tile;
        Tile newPosition = path[1].node as Tile;

        QuickBoardAct move = new QuickBoardAct((int)this.target, false);
        move.SetPreventivePreset_Move(startPosition, newPosition);
        new AdjustValueEffects(move, this.target.currentPosition.CreateValueChangeObject(newPosition));
        new PlayAnimationEffects(move, EffectsEvent.Move((int) this.target, newPosition));

        return true;
    }

    /// <summary>
    /// Returns false with nothing queued when no free neighbour exists.
    /// </summary>
    private bool TryMoveNeighbouringTile()
    {
        Tile newPositionTile;
        if (!target.currentPosition.GetValue().TryGetRandomFreeNeighboringTile(
            this.target.moveableHeight.GetValue(), out newPositionTile))
        {
            return false;
        }

        PriorityBoardAct move = new PriorityBoardAct((int)this.target, Priority.Move, false);
        move.SetPreventivePreset_Move(this.target.currentPosition.GetValue(), newPositionTile);
        new AdjustValueEffects(move,
            target.currentPosition.CreateValueChangeObject(newPositionTile));
        new PlayAnimationEffects(move, EffectsEvent.Move((int) this.target, newPositionTile));

        return true;
    }

    public override HelperAISaveData CreateSaveDataSub()
    {
        return new HorseAISaveData(this);
    }
}
