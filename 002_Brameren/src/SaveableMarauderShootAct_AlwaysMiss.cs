/*
 * Defers a tutorial spread shot until its act is handled. CreateBoardActSub only queues a
 * medium-priority act holding the shoot preset and the OnActHandled callback. When the callback
 * runs, TutorialMarauderShootAction_AlwaysMiss decides whether to build a regular
 * SaveableMarauderShootAct instead. Otherwise the regular hit pattern is computed and applied at
 * once: objects are created and placed directly, animation events are raised directly, and ammo is
 * set with QuickSetValue rather than through effects on an act.
 */
using System;
using System.Collections.Generic;

public class SaveableMarauderShootAct_AlwaysMiss : NewSaveableBoardAct {
    public string tile;

    public SaveableMarauderShootAct_AlwaysMiss(BoardObject boardObject, Tile tile) : base(boardObject) {
        this.tile = tile.TileLocationToString();
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        PriorityBoardAct act = new PriorityBoardAct(playerObject, Priority.MediumShoot);
        new CallbackEffects(act, OnActHandled, mapData, playerObject);

        Tile origin = playerObject.currentPosition.GetValue();
        act.SetPreventivePreset_Shoot(origin);
    }

    void OnActHandled(object[] args) {
        MapData mapData = args[0] as MapData;
        PlayerObject playerObject = args[1] as PlayerObject;

        Tile tile = mapData.GetTile(this.tile);

        TutorialMarauderShootAction_AlwaysMiss alwaysMissAction = new TutorialMarauderShootAction_AlwaysMiss(mapData, playerObject);
        // A true result with a null replacement does nothing further, so no shot is built and no
        // ammo is spent.
        if (alwaysMissAction.TryReplaceActionIfNeeded(tile, out SaveableMarauderShootAct replacementAct)) {
            if (replacementAct != null) {
                replacementAct.CreateBoardAct(mapData);
            }
        } else {
            Tile origin = playerObject.currentPosition.GetValue();

            List<Tile> tiles = new List<Tile>();
            tile.TryGetTileDirectionStraight(origin, out TileDirection shootDirection);
            tiles.Add(tile);
            tile.TryGetTileFromDirection(shootDirection, out Tile mid);
            if (mid != origin) {
                tiles.Add(mid);
            }
            foreach (TileDirection dir in Enum.GetValues(typeof(TileDirection))) {
                if (dir == shootDirection) {
                    continue;
                }
                if (!mid.TryGetTileFromDirection(dir, out Tile side)) {
                    continue;
                }
                if (side == origin || side == tile) {
                    continue;
                }
                tiles.Add(side);
            }

            foreach (Tile t in tiles) {
                BoardObjectIdentifier identifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.ShotgunTargetSpot, playerObject);
                // Each spot is created at origin and its position is then set to its hit tile.
                BoardObject bObject = identifier.CreateBoardObject(origin);
                bObject.currentPosition.QuickSetValue(t);
            }

            List<Tile> tilesInRadius = origin.GetTilesInRadius(playerObject.noiseRadius);
            BoardObjectIdentifier noiseIdentifier;
            foreach (Tile t in tilesInRadius) {
                noiseIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.Noise, playerObject);
                noiseIdentifier.CreateBoardObject(t);
            }

            int ammoShift = -1;
            // These events are raised directly instead of being wrapped in PlayAnimationEffects.
            // Shoot also receives an extra true argument that the regular shot does not pass.
            EffectsEvent.NewAnimationList(true);
            EffectsEvent.Shoot(playerObject, tiles, ammoShift, true);
            playerObject.ammo.QuickSetValue((short)(playerObject.ammo.GetValue() + ammoShift));
        }
    }
}
