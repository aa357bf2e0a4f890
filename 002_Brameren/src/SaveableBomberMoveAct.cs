/*
 * Stores a multi-step move as parallel lists of destination tile strings and jump flags, and can
 * lay a mine where the move starts. CreateBoardActSub builds one Move-priority act per step, each
 * moving the player from the previous destination to the next. When layTrap is set, the first step
 * also spawns the mine, hides it from every other player, spends one ammo and counts as a shoot
 * quest action instead of a move. The local player gets one combined trap-and-move animation,
 * while other clients get separate animations.
 */
using LinqExtensions;
using System;
using System.Collections.Generic;
public class SaveableBomberMoveAct : NewSaveableBoardAct {
    public SaveableBomberMoveAct(BoardObject boardObject, bool layTrap, List<TileMove> tileMoves) : base(boardObject) {
        this.layTrap = layTrap;
        this.moveTiles = new List<string>();
        this.jumps = new List<bool>();
        // The constructor fills moveTiles[i] and jumps[i] together for the same step, so both
        // lists have equal length. An empty tileMoves yields no acts.
        foreach (TileMove tileMove in tileMoves) {
            this.moveTiles.Add(tileMove.toTile.TileLocationToString());
            this.jumps.Add(tileMove.jump);
        }
    }
    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        playerObject.punished = false;
        Tile fromTile = playerObject.currentPosition.GetValue();
        // Example: start S, then moves A and B with layTrap set. Step 0 goes S→A and leaves the
        // mine on S; step 1 goes A→B as a plain move.
        for (int i = 0; i < this.moveTiles.Count; i++) {
            Tile toTile = mapData.GetTile(this.moveTiles[i]);
            PriorityBoardAct priorityBoardAct = new PriorityBoardAct(playerObject, Priority.Move, false);
            priorityBoardAct.SetPreventivePreset_Move(fromTile, toTile, 0);
            new AdjustValueEffects(priorityBoardAct, playerObject.currentPosition.CreateValueChangeObject(toTile));
            if (i == 0 && this.layTrap) {
                BoardObjectIdentifier boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.Mine, playerObject, string.Empty);
                new SpawnObjectEffects(priorityBoardAct, boardObjectIdentifier, fromTile, new int[0]);
                // hiddenFrom holds the uid of every player in PlayersData except the acting one.
                List<long> hiddenFrom = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData.WhereSafe(delegate (MultiplayerCollectionData j) {
                    return j.uid != playerObject.playerData.uid;
                }).SelectSafeList((MultiplayerCollectionData j) => j.uid);
                new CallbackEffects(priorityBoardAct, new Action<object[]>(this.SetMineVisibility), new object[] {
                    boardObjectIdentifier.reservedIdentifier,
                    hiddenFrom
                });
                int ammoChange = -1;
                new AdjustValueEffects(priorityBoardAct, playerObject.ammo.CreateValueChangeObject((short)(playerObject.ammo.GetValue() + ammoChange)));
                new QuestActionEffects(priorityBoardAct, playerObject, ActionType.ShootAction);
                if (playerObject.playerData.uid == SingleSceneSingleton<PlayerProfile>.Instance.UID) {
                    if (this.jumps[i]) {
                        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.SpawnTrapJump(playerObject, boardObjectIdentifier.reservedIdentifier, fromTile, toTile, ammoChange, false));
                    }
                    else {
                        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.SpawnTrapMove(playerObject, boardObjectIdentifier.reservedIdentifier, fromTile, toTile, ammoChange, false));
                    }
                }
                else {
                    new PlayAnimationEffects(priorityBoardAct, EffectsEvent.SpecialSpawn(boardObjectIdentifier.reservedIdentifier, fromTile, false, false));
                    new PlayAnimationEffects(priorityBoardAct, EffectsEvent.ToggleVisibility(boardObjectIdentifier.reservedIdentifier, false, hiddenFrom, false));
                    new PlayAnimationEffects(priorityBoardAct, EffectsEvent.AdjustAmmo(playerObject, ammoChange, false));
                    if (this.jumps[i]) {
                        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Jump(playerObject, toTile, false));
                    }
                    else {
                        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Move(playerObject, toTile, false));
                    }
                }
            }
            else {
                if (this.jumps[i]) {
                    new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Jump(playerObject, toTile, false));
                }
                else {
                    new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Move(playerObject, toTile, false));
                }
                new QuestActionEffects(priorityBoardAct, playerObject, ActionType.MoveAction);
            }
            // fromTile advances so that each step's preset and animations start where the previous
            // step ended.
            fromTile = toTile;
        }
    }
    private void SetMineVisibility(object[] extraData) {
        // The reserved identifier arrives boxed. Unboxing with (short) only succeeds if it was
        // boxed as a short; the id is then widened and converted to its BoardObject.
        BoardObject boardObject = (BoardObject)(int)((short)extraData[0]);
        List<long> hiddenFrom = (List<long>)extraData[1];
        boardObject.OverrideVisibility(hiddenFrom);
    }
    public bool layTrap;
    public List<string> moveTiles;
    public List<bool> jumps;
}
