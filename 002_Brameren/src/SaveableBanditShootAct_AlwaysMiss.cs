/*
 * Variant of the bandit shot whose queued act carries only a shoot preventive preset and a
 * callback. The shot's real work happens inside that callback, OnActHandled, which reads the tile
 * and ammo at that moment. There a tutorial helper may swap in a regular SaveableBanditShootAct.
 * Otherwise the target spot, noise, animation and ammo are applied directly instead of being
 * queued as effects.
 */
using System;
using System.Collections.Generic;
public class SaveableBanditShootAct_AlwaysMiss : NewSaveableBoardAct {
    public SaveableBanditShootAct_AlwaysMiss(BoardObject boardObject, Tile tile) : base(boardObject) {
        this.tile = tile.TileLocationToString();
    }
    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        PriorityBoardAct priorityBoardAct = new PriorityBoardAct(playerObject, Priority.MediumShoot, false);
        new CallbackEffects(priorityBoardAct, new Action<object[]>(this.OnActHandled), new object[] {
            mapData,
            playerObject
        });
        Tile shooterTile = playerObject.currentPosition.GetValue();
        priorityBoardAct.SetPreventivePreset_Shoot(shooterTile);
    }
    private void OnActHandled(object[] args) {
        MapData mapData = args[0] as MapData;
        PlayerObject playerObject = args[1] as PlayerObject;
        Tile tile = mapData.GetTile(this.tile);
        TutorialBanditShootAction_AlwaysMiss tutorialBanditShootAction_AlwaysMiss = new TutorialBanditShootAction_AlwaysMiss(mapData, playerObject);
        SaveableBanditShootAct saveableBanditShootAct;
        // When the helper reports a replacement, this shot stops here. A non-null replacement
        // builds its own board act, while a null one means no target spot, noise or ammo change
        // happens.
        if (tutorialBanditShootAction_AlwaysMiss.TryReplaceActionIfNeeded(tile, out saveableBanditShootAct)) {
            if (saveableBanditShootAct != null) {
                saveableBanditShootAct.CreateBoardAct(mapData);
            }
            return;
        }
        Tile shooterTile = playerObject.currentPosition.GetValue();
        BoardObjectIdentifier boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.GunTargetSpot, playerObject, string.Empty);
        boardObjectIdentifier.CreateBoardObject(tile);
        List<Tile> tilesInRadius = shooterTile.GetTilesInRadius(playerObject.noiseRadius, true);
        foreach (Tile noiseTile in tilesInRadius) {
            boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.Noise, playerObject, string.Empty);
            boardObjectIdentifier.CreateBoardObject(noiseTile);
        }
        int ammoAdjustment = -1;
        EffectsEvent.NewAnimationList(true);
        List<Tile> tiles = new List<Tile> {
            tile
        };
        EffectsEvent.Shoot(playerObject, tiles, ammoAdjustment, true);
        // Ammo drops by one from its value at callback time, for example 2 becomes 1, and is set
        // at once through QuickSetValue.
        playerObject.ammo.QuickSetValue((short)(playerObject.ammo.GetValue() + ammoAdjustment));
    }
    public string tile;
}
