/*
 * Builds a two-target shot at mainTile and secondTile from the player's tile. A ShotgunTargetSpot
 * is spawned on both tiles from origin, noise is spawned across the player's noise radius, and the
 * shoot animation, a one-round ammo cost, a player action trigger and a quest action are queued.
 * PassiveQuickDrawGloves raise the priority from medium to fast and add a callback that triggers
 * them.
 */
using System.Collections.Generic;
using LinqExtensions;

public class SaveableOutlawShootAct : NewSaveableBoardAct {
    public string mainTile;
    public string secondTile;

    public SaveableOutlawShootAct(BoardObject boardObject, Tile mainTile, Tile secondTile) : base(boardObject) {
        this.mainTile = mainTile.TileLocationToString();
        this.secondTile = secondTile.TileLocationToString();
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        playerObject.punished = false;
        Tile mainTile = mapData.GetTile(this.mainTile);
        Tile secondTile = mapData.GetTile(this.secondTile);

        Tile origin = playerObject.currentPosition.GetValue();

        PriorityBoardAct act;
        PassiveQuickDrawGloves quickDrawGloves;
        if (playerObject.ContainsAddition(out quickDrawGloves)) {
            act = new PriorityBoardAct(playerObject, Priority.FastShoot);
            new CallbackEffects(act, Callback_TriggerGear, quickDrawGloves);
        } else {
            act = new PriorityBoardAct(playerObject, Priority.MediumShoot);
        }
        act.SetPreventivePreset_Shoot(origin);

        // mainTile comes first. The same list feeds the target spots, the shoot animation and any
        // fire spawns.
        List<Tile> tiles = new List<Tile>() { mainTile, secondTile };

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

        // An ExplosiveShotsAilment, as created by SaveableExplosiveShotsAct, adds fire on each
        // target tile. The check happens when the act is built, so the ailment must already be on
        // the player at that point.
        bool hasExplosiveShots = playerObject.ailments.AnySafe(i => i is ExplosiveShotsAilment);
        if (hasExplosiveShots) {
            BoardObjectIdentifier identifier;
            foreach (Tile t in tiles) {
                identifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.Fire, playerObject);
                new SpawnSourceObjectEffects(act, identifier, t, origin, playerObject);
                // SpecialSpawn receives the fire's reserved identifier, so the animation refers to
                // that fire object.
                new PlayAnimationEffects(act, EffectsEvent.SpecialSpawn(identifier.reservedIdentifier, t));
            }
        }

        // The ammo change is created after any fire effects. With ammo 2, the value becomes 1.
        new AdjustValueEffects(act, playerObject.ammo.CreateValueChangeObject((short)(playerObject.ammo.GetValue() + ammoShift)));

        new TriggerPlayerAction(act, playerObject, ActionType.ShootAction);
        new QuestActionEffects(act, playerObject, ActionType.ShootAction);
    }

    void Callback_TriggerGear(object[] data) {
        PassiveQuickDrawGloves gloves = data[0] as PassiveQuickDrawGloves;
        gloves.Trigger();
    }

    public override string GetActPrimaryTargetCoordinates() {
        return mainTile;
    }
}
