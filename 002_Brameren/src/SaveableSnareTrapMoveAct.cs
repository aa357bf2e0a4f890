/*
 * Stores a path of moves made while using the snare trap gear, as parallel lists of tile strings
 * and jump flags. At resolution each step becomes its own Move-priority act that updates the
 * player's position and plays a jump or move animation. When layTrap is set, the first step also
 * spawns a snare trap on the starting tile. That step sets the trap's visibility from the uids of
 * every other player, plays the gear animation, and reduces the gear's remaining uses in a
 * callback.
 */
using System;
using System.Collections.Generic;
using LinqExtensions;

public class SaveableSnareTrapMoveAct : SaveableGearAct
{
    public bool layTrap;
    public List<string> moveTiles;
    /// <summary>
    /// jumps[i] belongs to moveTiles[i]; the constructor fills both lists together, so their counts
    /// match.
    /// </summary>
    public List<bool> jumps;

    public SaveableSnareTrapMoveAct(BoardObject boardObject, int gearIndex, bool layTrap, List<TileMove> tileMoves) : base(boardObject, gearIndex)
    {
        this.layTrap = layTrap;
        this.moveTiles = new List<string>();
        this.jumps = new List<bool>();
        foreach (TileMove tileMove in tileMoves)
        {
            this.moveTiles.Add(tileMove.toTile.TileLocationToString());
            this.jumps.Add(tileMove.jump);
        }
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject)
    {
        playerObject.punished = false;
        // lastTile starts at the player's current tile and advances each step, so each act moves
        // from the previous destination. For example, start S with path A, B, C gives S to A, A to
        // B, B to C.
        Tile lastTile = playerObject.currentPosition.GetValue();
        for (int i = 0; i < this.moveTiles.Count; i++)
        {
            Tile tile = mapData.GetTile(this.moveTiles[i]);
            PriorityBoardAct priorityBoardAct = new PriorityBoardAct((int)playerObject, Priority.Move, false);
            priorityBoardAct.SetPreventivePreset_Move(lastTile, tile, 0);
            new AdjustValueEffects(priorityBoardAct, playerObject.currentPosition.CreateValueChangeObject(tile));
            // Only the first step can lay the trap, and it is placed on lastTile, the tile being
            // left, not the destination.
            if (i == 0 && this.layTrap)
            {
                BoardObjectIdentifier identifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.SnareTrap, playerObject, string.Empty);
                new SpawnObjectEffects(priorityBoardAct, identifier, lastTile, new int[0]);
                // Collects the uid of every player except the trap owner, compared by uid.
                List<long> trapVisibleList = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData.WhereSafe(player => player.uid != playerObject.playerData.uid).SelectSafeList(player => player.uid);
                new PlayAnimationEffects(priorityBoardAct, EffectsEvent.UseGear((int)playerObject, this.gearIndex, false));
                new CallbackEffects(priorityBoardAct, new Action<object[]>(SetTrapVisibility), new object[]
                {
                    identifier.reservedIdentifier,
                    trapVisibleList,
                    playerObject
                });
                // The trap-laying step reports a ShootAction quest action instead of the
                // MoveAction that the other steps report.
                new QuestActionEffects(priorityBoardAct, playerObject, ActionType.ShootAction);
                new PlayAnimationEffects(priorityBoardAct, EffectsEvent.SpecialSpawn(identifier.reservedIdentifier, lastTile, false, false));
                new PlayAnimationEffects(priorityBoardAct, EffectsEvent.ToggleVisibility(identifier.reservedIdentifier, false, trapVisibleList, false));
                if (this.jumps[i])
                {
                    new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Jump((int)playerObject, tile, false));
                }
                else
                {
                    new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Move((int)playerObject, tile, false));
                }
            }
            else
            {
                if (this.jumps[i])
                {
                    new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Jump((int)playerObject, tile, false));
                }
                else
                {
                    new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Move((int)playerObject, tile, false));
                }
                new QuestActionEffects(priorityBoardAct, playerObject, ActionType.MoveAction);
            }
            lastTile = tile;
        }
    }

    private void SetTrapVisibility(object[] extraData)
    {
        // The reserved identifier arrives boxed. Unboxing to short requires it to have been stored
        // as a short; it is then widened to int and converted to the board object.
        BoardObject boardObject = (BoardObject)(int)(short)extraData[0];
        List<long> visibility = (List<long>)extraData[1];
        PlayerObject playerObject = (PlayerObject)extraData[2];

        boardObject.OverrideVisibility(visibility);
        BaseGear baseGear = playerObject.gears.Find(i => i.gearIndex == this.gearIndex);
        baseGear.ReduceUsesRemaining();
    }
}
