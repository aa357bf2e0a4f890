/*
 * Shoots a target tile and, when one exists, the tile opposite it across the shooter, in a single
 * shoot act. Priority is FastShoot with PassiveQuickDrawGloves and MediumShoot otherwise. The act
 * spawns a gun target spot on each target, noise around the shooter, the shoot animation, one ammo
 * spent and a shoot quest action. With PassiveFastFingers, a random check may also refill ammo to
 * maxAmmo in the same act.
 */
using System;
using System.Collections.Generic;
public class SaveableDesperadoShootAct : NewSaveableBoardAct {
    public SaveableDesperadoShootAct(BoardObject boardObject, Tile tile) : base(boardObject) {
        this.tile = tile.TileLocationToString();
    }
    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        playerObject.punished = false;
        Tile tile = mapData.GetTile(this.tile);
        List<Tile> targetTiles = new List<Tile> {
            tile
        };
        Tile shooterTile = playerObject.currentPosition.GetValue();
        Tile oppositeTile;
        // TryGetOppositeTile decides the second target. When it fails, the list keeps only the
        // chosen tile.
        if (shooterTile.TryGetOppositeTile(tile, out oppositeTile)) {
            targetTiles.Add(oppositeTile);
        }
        PriorityBoardAct priorityBoardAct;
        PassiveQuickDrawGloves gear;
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
        foreach (Tile targetTile in targetTiles) {
            BoardObjectIdentifier boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.GunTargetSpot, playerObject, string.Empty);
            new SpawnObjectEffects(priorityBoardAct, boardObjectIdentifier, targetTile, new int[] {
                playerObject
            });
        }
        List<Tile> tilesInRadius = shooterTile.GetTilesInRadius(playerObject.noiseRadius, true);
        foreach (Tile noiseTile in tilesInRadius) {
            BoardObjectIdentifier noiseIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.Noise, playerObject, string.Empty);
            new SpawnObjectEffects(priorityBoardAct, noiseIdentifier, noiseTile, new int[0]);
        }
        int ammoChange = -1;
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Shoot(playerObject, targetTiles, ammoChange, false));
        new AdjustValueEffects(priorityBoardAct, playerObject.ammo.CreateValueChangeObject((short)(playerObject.ammo.GetValue() + ammoChange)));
        PassiveFastFingers fastFingers;
        // The random check runs when the act is built, so whether the refill happens is fixed
        // then.
        if (playerObject.ContainsAddition(out fastFingers) && BPRandom.PassedRandomCheck(fastFingers.reloadChance)) {
            // The reload amount counts the shot just spent: max 6 and ammo 4 give 6 - 4 - (-1) =
            // 3, the step from 3 after the shot back to 6.
            ammoChange = playerObject.maxAmmo.GetValue() - playerObject.ammo.GetValue() - ammoChange;
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Reload(playerObject, ammoChange, false));
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.TriggerPassiveAbility(playerObject, false));
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Particle(playerObject, ParticleType.PassiveSkill, 2f, 0f, false));
            // This change object sets ammo to maxAmmo and is queued after the one that subtracts
            // the shot.
            new AdjustValueEffects(priorityBoardAct, playerObject.ammo.CreateValueChangeObject(playerObject.maxAmmo.GetValue()));
        }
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
