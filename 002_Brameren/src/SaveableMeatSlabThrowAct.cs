/*
 * Builds a meat slab throw from a gear slot onto a stored tile. The medium-priority act first
 * reveals the player through a callback, which also spends one use of the gear. It then spawns the
 * MeatSlab object, records gear use, and queues the gear and throw animations.
 */
using System.Collections.Generic;

public class SaveableMeatSlabThrowAct : SaveableGearAct {
    public string tile;

    public SaveableMeatSlabThrowAct(BoardObject boardObject, int gearIndex, Tile tile) : base(boardObject, gearIndex) {
        this.tile = tile.TileLocationToString();
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        playerObject.punished = false;
        Tile tile = mapData.GetTile(this.tile);

        Tile origin = playerObject.currentPosition.GetValue();

        PriorityBoardAct act = new PriorityBoardAct(playerObject, Priority.MediumShoot);
        act.SetPreventivePreset_Shoot(origin);
        new CallbackEffects(act, Callback_Show, playerObject);
        new PlayAnimationEffects(act, EffectsEvent.ToggleVisibility(playerObject, true, new List<long>()));

        BoardObjectIdentifier identifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.MeatSlab, playerObject);
        new SpawnObjectEffects(act, identifier, tile, playerObject);

        new PlayAnimationEffects(act, EffectsEvent.NewAnimationList(false));
        new GearUsedCall(act, playerObject, gearIndex);
        new PlayAnimationEffects(act, EffectsEvent.UseGear(playerObject, gearIndex));

        // The throw animation receives the reserved identifier of the slab being spawned, which
        // ties the animation to that object.
        new PlayAnimationEffects(act, EffectsEvent.GearThrow(playerObject, identifier.reservedIdentifier, tile));
    }

    void Callback_Show(object[] extraData) {
        PlayerObject playerObject = (PlayerObject)extraData[0];

        BoardManager.Instance.extraInteractionManager.AddInteraction(playerObject, null, ActionSettingsIdentifier.Show);

        // Expects a gear whose own gearIndex equals this one; the match is on that field, not on
        // the gear's position in the collection.
        BaseGear gear = playerObject.gears.Find(i => i.gearIndex == gearIndex);
        gear.ReduceUsesRemaining();
    }

    public override string GetActPrimaryTargetCoordinates() {
        return tile;
    }
}
