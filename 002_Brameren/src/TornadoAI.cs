/// <summary>
/// Moves a tornado one step to a random free neighbouring tile on every Move priority, and it stays
/// put when no neighbour is free. It carries no state beyond its object.
/// </summary>
public class TornadoAI : HazardAIAction
{
    public TornadoAI(
        MapData mapData,
        HazardObject hazardObject)
            : base(
                  mapData,
                  hazardObject)
    {
    }

    public TornadoAI(
        MapData mapData,
        HazardObject hazardObject,
        TornadoAISaveData saveData)
            : base(
                  mapData,
                  hazardObject,
                  saveData)
    {
    }

    public override void PrePriority(Priority priority)
    {
        if (priority != Priority.Move)
        {
            return;
        }

        // The result is not used: a failed step just leaves the tornado in place.
        TryMoveNeighbouringTile();
    }

    private bool TryMoveNeighbouringTile()
    {
        Tile newPositionTile;
        // Freedom is judged against the tornado's moveableHeight, and a failed pick queues
        // nothing.
        if (!target.currentPosition.GetValue().TryGetRandomFreeNeighboringTile(
            this.target.moveableHeight.GetValue(), out newPositionTile))
        {
            return false;
        }

        // The start tile, position change and move animation share one Move-priority act.
        PriorityBoardAct move = new PriorityBoardAct((int)this.target, Priority.Move, false);
        move.SetPreventivePreset_Move(this.target.currentPosition.GetValue(), newPositionTile);
        new AdjustValueEffects(move,
            target.currentPosition.CreateValueChangeObject(newPositionTile));
        new PlayAnimationEffects(move, EffectsEvent.Move((int) this.target, newPositionTile));

        return true;
    }

    public override HazardAISaveData CreateSaveDataSub()
    {
        return new TornadoAISaveData(this);
    }
}
