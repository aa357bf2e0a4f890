/*
 * Drives a rattlesnake that acts on every other Move priority. On its turn it bites a random
 * neighbouring tile holding a targetable player object, and if none qualifies it moves to a random
 * free neighbour. A bite queues a RattlesnakeBite spawn credited to the snake, plus an attack
 * animation, on one PriorityBoardAct. The alternation flag is saved, so the rhythm survives a
 * load.
 */
using LinqExtensions;
using System.Collections.Generic;

public class RattlesnakeAI : HazardAIAction
{
    /// <summary>
    /// Toggled each Move phase; starting false means the first Move phase is an acting one.
    /// </summary>
    public bool actedLastTurn;

    public RattlesnakeAI(
       MapData mapData,
       HazardObject hazardObject)
           : base(
                 mapData,
                 hazardObject)
    {
        this.actedLastTurn = false;
    }

    public RattlesnakeAI(
       MapData mapData,
       HazardObject hazardObject,
       RattlesnakeAISaveData saveData)
           : base(
                 mapData,
                 hazardObject,
                 saveData)
    {
        this.actedLastTurn = saveData.actedLastTurn;
    }

    public override void PrePriority(Priority priority)
    {
        if (priority != Priority.Move)
        {
            return;
        }

        if (this.actedLastTurn)
        {
            this.actedLastTurn = false;
            return;
        }

        // Set before trying, so a turn counts as used even when neither a bite nor a move is
        // possible.
        this.actedLastTurn = true;
        if (TryAttackNeirbyTile())
        {
            return;
        }

        TryMoveNeighbouringTile();
    }

    private bool TryAttackNeirbyTile()
    {
        // Each neighbour is tested once, with fresh random rolls, before one is chosen.
        List<Tile> goodNeighbours = 
            this.target.currentPosition.GetValue().neighboringTiles.
            WhereSafeList(i => HasTargetableBoardobject(i));

        if (goodNeighbours.Count == 0)
        {
            return false;
        }

        Tile bitingTile = goodNeighbours[BPRandom.Next(goodNeighbours.Count)];

        PriorityBoardAct bite = new PriorityBoardAct((int)this.target, Priority.Move, false);

        BoardObjectIdentifier identifier =
            new BoardObjectIdentifier(
                this.mapData,
                ResolveIdentifier.RattlesnakeBite,
                (BoardObject)this.target,
                string.Empty);

        // The snake is named as the bite's source in the identifier.
        new SpawnObjectEffects(bite, identifier, bitingTile, (int)this.target);
        new PlayAnimationEffects(bite, EffectsEvent.Attack((int)this.target, bitingTile));

        return true;
    }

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

    /// <summary>
    /// True if any player object on the tile survives its protection rolls. The animal whisperer
    /// and the eagle feather each give an independent chance to skip that player, and the other
    /// objects on the tile are still checked. Non-player objects never count.
    /// </summary>
    private bool HasTargetableBoardobject(Tile tile)
    {
        foreach (BoardObject bo in tile.boardObjects)
        {
            if (!(bo is PlayerObject))
            {
                continue;
            }

            PassiveAnimalWhisperer whisper;
            if (bo.ContainsAddition(out whisper))
            {
                if(BPRandom.PassedRandomCheck(whisper.preventChance))
                {
                    continue;
                }
            }

            PassiveEagleFeather eagle;
            if (bo.ContainsAddition(out eagle))
            {
                if(BPRandom.PassedRandomCheck(eagle.preventChance))
                {
                    continue;
                }
            }

            return true;
        }
        return false;
    }

    public override HazardAISaveData CreateSaveDataSub()
    {
        return new RattlesnakeAISaveData(this);
    }
}
