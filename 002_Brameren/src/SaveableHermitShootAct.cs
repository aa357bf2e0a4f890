/*
 * Builds a straight spear throw at a stored target tile. If the player holds
 * PassiveQuickDrawGloves, the act gets fast priority and a callback that triggers them; otherwise
 * it gets slow priority. Each tile on the path from the target back to the player is marked with a
 * gun target spot, a spear is spawned on the target, and the throw animation, ammo change and
 * quest action follow.
 */
using System.Collections.Generic;

public class SaveableHermitShootAct : NewSaveableBoardAct {
    public string tile;

    public SaveableHermitShootAct(BoardObject boardObject, Tile tile) : base(boardObject) {
        this.tile = tile.TileLocationToString();
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        playerObject.punished = false;
        Tile tile = mapData.GetTile(this.tile);

        Tile origin = playerObject.currentPosition.GetValue();

        PriorityBoardAct act;
        PassiveQuickDrawGloves quickDrawGloves;
        if (playerObject.ContainsAddition(out quickDrawGloves)) {
            act = new PriorityBoardAct(playerObject, Priority.FastShoot);
            new CallbackEffects(act, Callback_TriggerGear, quickDrawGloves);
        } else {
            act = new PriorityBoardAct(playerObject, Priority.SlowShoot);
        }
        act.SetPreventivePreset_Shoot(origin);

        List<Tile> line = new List<Tile>();
        // shootingDir leads from the target toward origin, so the loop collects the target and
        // every tile between it and the player, leaving out origin. A target three tiles away
        // yields three entries.
        tile.TryGetTileDirectionStraight(origin, out TileDirection shootingDir);
        Tile cur = tile;
        while (cur != origin) {
            line.Add(cur);
            cur.TryGetTileFromDirection(shootingDir, out cur);
        }

        foreach (Tile c in line) {
            BoardObjectIdentifier identifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.GunTargetSpot, playerObject);
            new SpawnObjectEffects(act, identifier, c, playerObject);
        }

        BoardObjectIdentifier spearIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.Spear, playerObject);
        new SpawnObjectEffects(act, spearIdentifier, tile, playerObject);

        // A maxAmmo of -1 leaves ammo unchanged. With ammo 4 and maxAmmo 6 the shift is -1 and
        // ammo becomes 3, while with maxAmmo -1 the shift is 0 and ammo stays 4.
        int ammoShift = playerObject.maxAmmo.GetValue() == -1 ? 0 : -1;
        new PlayAnimationEffects(act, EffectsEvent.Throw(playerObject, spearIdentifier.reservedIdentifier, tile, line, ammoShift));
        new AdjustValueEffects(act, playerObject.ammo.CreateValueChangeObject((short)(playerObject.ammo.GetValue() + ammoShift)));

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
