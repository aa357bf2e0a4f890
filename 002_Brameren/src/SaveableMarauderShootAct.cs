/*
 * Builds a spread shot at a stored target tile. The hit pattern is the target, the tile one step
 * back toward the player (mid), and mid's other neighbours. A ShotgunTargetSpot is spawned on each
 * of them from the player's tile, noise is spawned on every tile within the player's noise radius,
 * and one round of ammo is spent. Holding PassiveQuickDrawGloves raises the act from medium to
 * fast priority and adds a callback that triggers them.
 */
using System;
using System.Collections.Generic;

public class SaveableMarauderShootAct : NewSaveableBoardAct {
    public string tile;

    public SaveableMarauderShootAct(BoardObject boardObject, Tile tile) : base(boardObject) {
        this.tile = tile.TileLocationToString();
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        playerObject.punished = false;
        Tile tile = mapData.GetTile(this.tile);

        Tile origin = playerObject.currentPosition.GetValue();

        List<Tile> tiles = new List<Tile>();
        tile.TryGetTileDirectionStraight(origin, out TileDirection shootDirection);
        tiles.Add(tile);
        tile.TryGetTileFromDirection(shootDirection, out Tile mid);
        // When the target is adjacent, mid is the player's own tile and is left out, but its
        // neighbours are still gathered below.
        if (mid != origin) {
            tiles.Add(mid);
        }
        // Every direction from mid is tried except the one toward the player. The backward step
        // lands on the target and a failed lookup off the board yields nothing, so both are
        // skipped and only new side tiles are added.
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

        PriorityBoardAct act;
        PassiveQuickDrawGloves quickDrawGloves;
        if (playerObject.ContainsAddition(out quickDrawGloves)) {
            act = new PriorityBoardAct(playerObject, Priority.FastShoot);
            new CallbackEffects(act, Callback_TriggerGear, quickDrawGloves);
        } else {
            act = new PriorityBoardAct(playerObject, Priority.MediumShoot);
        }
        act.SetPreventivePreset_Shoot(origin);

        foreach (Tile t in tiles) {
            BoardObjectIdentifier identifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.ShotgunTargetSpot, playerObject);
            new SpawnSourceObjectEffects(act, identifier, t, origin, playerObject);
        }

        List<Tile> tilesInRadius = origin.GetTilesInRadius(playerObject.noiseRadius);
        BoardObjectIdentifier noiseIdentifier;
        foreach (Tile t in tilesInRadius) {
            noiseIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.Noise, playerObject);
            new SpawnObjectEffects(act, noiseIdentifier, t);
        }

        int ammoShift = -1;
        new PlayAnimationEffects(act, EffectsEvent.Shoot(playerObject, tiles, ammoShift));
        new AdjustValueEffects(act, playerObject.ammo.CreateValueChangeObject((short)(playerObject.ammo.GetValue() + ammoShift)));
        new TriggerPlayerAction(act, playerObject, ActionType.ShootAction);

        new QuestActionEffects(act, playerObject, ActionType.ShootAction);
    }

    void Callback_TriggerGear(object[] data) {
        PassiveQuickDrawGloves gloves = data[0] as PassiveQuickDrawGloves;
        gloves.Trigger();
    }

    public override string GetActPrimaryTargetCoordinates() {
        return tile;
    }
}
