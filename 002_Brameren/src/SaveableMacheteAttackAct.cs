/*
 * Builds a machete swing from a gear slot at a stored target tile and at the tile to its right.
 * The player is first revealed through a Show callback and a visibility animation. Gun target
 * spots are then spawned on the hit tiles, gear use is recorded, and the gear and attack
 * animations are queued. The swing spends no ammo and runs at medium priority.
 */
using System.Collections.Generic;

public class SaveableMacheteAttackAct : SaveableGearAct {
    public string tile;

    public SaveableMacheteAttackAct(BoardObject boardObject, int gearIndex, Tile tile) : base(boardObject, gearIndex) {
        this.tile = tile.TileLocationToString();
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        playerObject.punished = false;
        Tile tile = mapData.GetTile(this.tile);

        List<Tile> tiles = new List<Tile>();
        tiles.Add(tile);

        Tile origin = playerObject.currentPosition.GetValue();

        tile.TryGetTileDirectionStraight(origin, out TileDirection shootDirection);
        // shootDirection points from the target toward the player, so right is taken relative to
        // that heading.
        TileDirection rightDirection = shootDirection.RotateRight();
        // The right-hand tile is added only when the lookup succeeds. Near the board edge the
        // swing therefore hits the target tile alone.
        if (tile.TryGetTileFromDirection(rightDirection, out Tile right)) {
            tiles.Add(right);
        }

        PriorityBoardAct act = new PriorityBoardAct(playerObject, Priority.MediumShoot);

        act.SetPreventivePreset_Shoot(origin);

        new CallbackEffects(act, Callback_Show, playerObject);
        new PlayAnimationEffects(act, EffectsEvent.ToggleVisibility(playerObject, true, new List<long>()));

        foreach (Tile t in tiles) {
            BoardObjectIdentifier identifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.GunTargetSpot, playerObject);
            new SpawnObjectEffects(act, identifier, t, playerObject);
        }

        new PlayAnimationEffects(act, EffectsEvent.NewAnimationList(false));
        new GearUsedCall(act, playerObject, gearIndex);
        new PlayAnimationEffects(act, EffectsEvent.UseGear(playerObject, gearIndex));

        new PlayAnimationEffects(act, EffectsEvent.Attack(playerObject, tile));
    }

    /// <summary>
    /// When the callback runs, it adds a Show interaction for the player with no target.
    /// </summary>
    void Callback_Show(object[] extraData) {
        PlayerObject playerObject = (PlayerObject)extraData[0];

        BoardManager.Instance.extraInteractionManager.AddInteraction(playerObject, null, ActionSettingsIdentifier.Show);
    }

    public override string GetActPrimaryTargetCoordinates() {
        return tile;
    }
}
