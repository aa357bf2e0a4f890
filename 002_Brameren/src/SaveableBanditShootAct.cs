/*
 * Records a bandit shot as a target tile string and later turns it into a prioritized shoot act
 * for the player. CreateBoardActSub resolves the tile and picks a faster priority when the player
 * carries PassiveQuickDrawGloves. It then attaches a gun target spot on the tile, noise around the
 * shooter, the shoot animation, one ammo spent and a shoot quest action.
 */
using System;
using System.Collections.Generic;
public class SaveableBanditShootAct : NewSaveableBoardAct {
    public SaveableBanditShootAct(BoardObject boardObject, Tile tile) : base(boardObject) {
        // The tile is kept as its location string and looked up again through mapData when the act
        // is built.
        this.tile = tile.TileLocationToString();
    }
    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        playerObject.punished = false;
        Tile tile = mapData.GetTile(this.tile);
        Tile shooterTile = playerObject.currentPosition.GetValue();
        PriorityBoardAct priorityBoardAct;
        PassiveQuickDrawGloves gear;
        // With the gloves, the act gets FastShoot and a callback that triggers the gear. Otherwise
        // it gets MediumShoot.
        if (playerObject.ContainsAddition(out gear)) {
            priorityBoardAct = new PriorityBoardAct(playerObject, Priority.FastShoot, false);
            new CallbackEffects(priorityBoardAct, new Action<object[]>(this.Callback_TriggerGear), new object[] {
                gear
            });
        }
        else {
            priorityBoardAct = new PriorityBoardAct(playerObject, Priority.MediumShoot, false);
        }
        priorityBoardAct.SetPreventivePreset_Shoot(shooterTile);
        BoardObjectIdentifier boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.GunTargetSpot, playerObject, string.Empty);
        new SpawnObjectEffects(priorityBoardAct, boardObjectIdentifier, tile, new int[] {
            playerObject
        });
        // Noise spawns on each tile within noiseRadius of the shooter's tile, not of the target.
        List<Tile> tilesInRadius = shooterTile.GetTilesInRadius(playerObject.noiseRadius, true);
        foreach (Tile noiseTile in tilesInRadius) {
            boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.Noise, playerObject, string.Empty);
            new SpawnObjectEffects(priorityBoardAct, boardObjectIdentifier, noiseTile, new int[0]);
        }
        // The new ammo is computed when the act is built: ammo 3 gives a change object that sets
        // 2.
        int ammoChange = -1;
        List<Tile> tiles = new List<Tile> {
            tile
        };
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Shoot(playerObject, tiles, ammoChange, false));
        new AdjustValueEffects(priorityBoardAct, playerObject.ammo.CreateValueChangeObject((short)(playerObject.ammo.GetValue() + ammoChange)));
        new QuestActionEffects(priorityBoardAct, playerObject, ActionType.ShootAction);
    }
    private void Callback_TriggerGear(object[] data) {
        PassiveQuickDrawGloves passiveQuickDrawGloves = data[0] as PassiveQuickDrawGloves;
        passiveQuickDrawGloves.Trigger();
    }
    public override string GetActPrimaryTargetCoordinates() {
        return this.tile;
    }
    public string tile;
}
