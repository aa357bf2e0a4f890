/*
 * Runs a buffalo that faces a random free neighbour and, when triggered, charges straight along
 * the direction it faces. The scared flag makes one trigger produce one charge. HandleInteraction
 * records who triggered it and queues chargeTiles one-tile QuickBoardAct moves. The next
 * PostPriority clears the flag, picks a fresh facing and queues a LookAt animation. Saved state
 * keeps the direction, and the facing tile is rebuilt from it on load.
 */
using LinqExtensions;
using System.Collections.Generic;

public class BuffaloAI : HazardAIAction
{
    /// <summary>
    /// Set by a charge and cleared in PostPriority; while it is set, further triggers are ignored.
    /// </summary>
    public bool scared;
    public short chargeTiles;
    /// <summary>
    /// Charge direction, computed as the straight direction from the current tile to lookAtTile.
    /// </summary>
    public TileDirection scaredDirection;

    public BuffaloAI(
        MapData mapData,
        HazardObject hazardObject,
        short chargeTiles)
            : base(
                  mapData,
                  hazardObject)
    {
        this.chargeTiles = chargeTiles;
        this.scared = false;
        Tile currentTile = target.currentPosition.GetValue();
        if (currentTile != null)
        {
            currentTile.TryGetRandomFreeNeighboringTile(
                target.moveableHeight.GetValue(), out target.lookAtTile);
            currentTile.TryGetTileDirectionStraight(target.lookAtTile, out scaredDirection);
        }
    }

    public BuffaloAI(
        MapData mapData,
        HazardObject hazardObject,
        BuffaloAISaveData saveData)
            : base(
                  mapData,
                  hazardObject,
                  saveData)
    {
        this.scared = saveData.scared;
        this.chargeTiles = saveData.chargedTiles;
        this.scaredDirection = saveData.scaredDirection;
        Tile currentTile = target.currentPosition.GetValue();
        if (currentTile != null)
        {
            // Rebuilds lookAtTile as the neighbour in the saved direction, so facing and charge
            // direction agree.
            currentTile.TryGetTileFromDirection(scaredDirection, out target.lookAtTile);
        }
    }

    public override void HandleInteraction(
        BoardObject interactor,
        CategoryType categoryType,
        List<InteractionData> datas)
    {
        if (categoryType != CategoryType.CustomTrigger)
        {
            return;
        }
        // Replaced rather than appended: only this trigger's interactors are held responsible for
        // the charge.
        target.responsibleObjects.Clear();
        foreach (InteractionData data in datas)
        {
            target.responsibleObjects.Add(data.responsibleInteractor);
        }

        CreateScareMoveActions();
    }

    private void CreateScareMoveActions()
    {
        if (this.scared)
        {
            return;
        }
        this.scared = true;

        Tile startPos = this.target.currentPosition.GetValue();
        // Each step starts where the previous one ended. With chargeTiles 3 from tile A the moves
        // are A to B, B to C and C to D, stopping early when no tile exists in that direction.
        for (int i = 0; i < this.chargeTiles; i++)
        {
            Tile nextTile = null;
            if (!startPos.TryGetTileFromDirection(scaredDirection, out nextTile))
            {
                break;
            }
            QuickBoardAct move = new QuickBoardAct((int)this.target, false);
            move.SetPreventivePreset_Move(startPos, nextTile);
            new AdjustValueEffects(move, this.target.currentPosition.CreateValueChangeObject(nextTile));
            new PlayAnimationEffects(move, EffectsEvent.Move((int) this.target, nextTile));

            startPos = nextTile;
        }
    }

    public override void PostPriority(Priority priority)
    {
        if (scared == false)
        {
            // not scared or already reset
            return;
        }
        scared = false;
        Tile currentTile = target.currentPosition.GetValue();
        if (currentTile == null)
        {
            return;
        }

        currentTile.TryGetRandomFreeNeighboringTile(
            target.moveableHeight.GetValue(), out target.lookAtTile);
        currentTile.TryGetTileDirectionStraight(target.lookAtTile, out scaredDirection);

        // update look direction.
        FinalizeBoardAct finalize = new FinalizeBoardAct((int)target);
        new PlayAnimationEffects(finalize, EffectsEvent.LookAt((int) target, target.lookAtTile, false));
    }

    public override HazardAISaveData CreateSaveDataSub()
    {
        return new BuffaloAISaveData(this);
    }
}
