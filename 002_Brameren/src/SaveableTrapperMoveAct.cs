/*
 * Records a trapper's move path, with an optional trap laid at the start, and replays it as board
 * acts. The constructor flattens each TileMove into two parallel lists, destination tile string
 * and jump flag, at the same index. CreateBoardActSub walks those tiles from the player's current
 * position. For each step it builds one Move-priority act with its preventive check, position
 * change, animation and quest effects. SetTrapVisibility runs later as a callback to limit who
 * sees the spawned trap.
 */
using System.Collections.Generic;
using LinqExtensions;
using UnityEngine;

// made for trapper data save the lay trap
public class SaveableTrapperMoveAct : NewSaveableBoardAct
{
    public bool layTrap;
    /// <summary>
    /// Parallel to jumps; entry i is the destination of step i.
    /// </summary>
    public List<string> moveTiles;
    public List<bool> jumps;

    public SaveableTrapperMoveAct(BoardObject boardObject, bool layTrap, List<TileMove> tileMoves) : base(boardObject)
    {
        this.layTrap = layTrap;
        this.moveTiles = new List<string>();
        this.jumps = new List<bool>();
        foreach (TileMove move in tileMoves)
        {
            this.moveTiles.Add(move.toTile.TileLocationToString());
            this.jumps.Add(move.jump);
        }
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject)
    {
        playerObject.punished = false;
        // previousTile chains the steps: with moves A then B from start S, the steps are S to A,
        // then A to B.
        Tile previousTile = playerObject.currentPosition.GetValue();
        for (int i = 0; i < moveTiles.Count; i++)
        {
            Tile moveTile = mapData.GetTile(moveTiles[i]);
            PriorityBoardAct priorityBoardAct = new PriorityBoardAct(playerObject, Priority.Move);
            priorityBoardAct.SetPreventivePreset_Move(previousTile, moveTile);
            new AdjustValueEffects(priorityBoardAct, playerObject.currentPosition.CreateValueChangeObject(moveTile));
            // A trap is laid only on the first step, and it is placed on the starting tile, the
            // one the player leaves.
            if (i == 0 && this.layTrap)
            {
                BoardObjectIdentifier trapIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.BearTrap, playerObject, string.Empty);
                new SpawnObjectEffects(priorityBoardAct, trapIdentifier, previousTile);
                // UIDs of every player except the mover, handed to the visibility callback and to
                // the toggle animation.
                var otherPlayerUIDs = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData
                    .WhereSafe(j => j.uid != playerObject.playerData.uid)
                    .SelectSafeList(j => j.uid);
                new CallbackEffects(priorityBoardAct, SetTrapVisibility, trapIdentifier.reservedIdentifier, otherPlayerUIDs);
                int trappedChange = -1;
                // Costs one ammo, so ammo 3 becomes 2.
                new AdjustValueEffects(priorityBoardAct, playerObject.ammo.CreateValueChangeObject((short)(playerObject.ammo.GetValue() + trappedChange)));
                new QuestActionEffects(priorityBoardAct, playerObject, ActionType.ShootAction);
                // The local player's own move gets the combined trap spawn animation. Other
                // viewers get spawn, visibility, ammo and move events separately.
                if (playerObject.playerData.uid == SingleSceneSingleton<PlayerProfile>.Instance.UID)
                {
                    if (this.jumps[i])
                    {
                        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.SpawnTrapJump(playerObject, trapIdentifier.reservedIdentifier, previousTile, moveTile, trappedChange));
                    }
                    else
                    {
                        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.SpawnTrapMove(playerObject, trapIdentifier.reservedIdentifier, previousTile, moveTile, trappedChange));
                    }
                }
                else
                {
                    new PlayAnimationEffects(priorityBoardAct, EffectsEvent.SpecialSpawn(trapIdentifier.reservedIdentifier, previousTile, false));
                    new PlayAnimationEffects(priorityBoardAct, EffectsEvent.ToggleVisibility(trapIdentifier.reservedIdentifier, false, otherPlayerUIDs));
                    new PlayAnimationEffects(priorityBoardAct, EffectsEvent.AdjustAmmo(playerObject, trappedChange, false));
                    if (this.jumps[i])                        
                    {
                        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Jump(playerObject, moveTile));
                    }
                    else
                    {
                        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Move(playerObject, moveTile));
                    }
                }
            }
            else
            {
                if (this.jumps[i])
                {
                    new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Jump(playerObject, moveTile));
                }
                else
                {
                    new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Move(playerObject, moveTile));
                }
                // MoveAction is recorded only on steps without a trap; a trap step records
                // ShootAction instead.
                new QuestActionEffects(priorityBoardAct, playerObject, ActionType.MoveAction);
            }
            previousTile = moveTile;
        }
    }

    private void SetTrapVisibility(object[] extraData)
    {
        // The identifier must be boxed as a short, since unboxing needs the exact type. It then
        // goes through BoardObject's conversion from int.
        BoardObject boardObject = (BoardObject)(int)(short)extraData[0];
        // This cast requires the UID list built above to be a List<long>.
        List<long> playerUIDs = (List<long>)extraData[1];
        boardObject.OverrideVisibility(playerUIDs);
    }
}
