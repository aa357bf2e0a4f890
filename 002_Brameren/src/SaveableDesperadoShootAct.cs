using System;
using System.Collections.Generic;
public class SaveableDesperadoShootAct : NewSaveableBoardAct {
    public SaveableDesperadoShootAct(BoardObject boardObject, Tile tile) : base(boardObject) {
        this.tile = tile.TileLocationToString();
    }
    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        playerObject.punished = false;
        Tile tile = mapData.GetTile(this.tile);
        // Also hits the tile opposite the target across the shooter, when one exists.
        List<Tile> values = new List<Tile> {
            tile
        };
        Tile value = playerObject.currentPosition.GetValue();
        Tile tile2;
        if (value.TryGetOppositeTile(tile, out tile2)) {
            values.Add(tile2);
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
        priorityBoardAct.SetPreventivePreset_Shoot(value);
        foreach (Tile tile3 in values) {
            BoardObjectIdentifier boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.GunTargetSpot, playerObject, string.Empty);
            new SpawnObjectEffects(priorityBoardAct, boardObjectIdentifier, tile3, new int[] {
                playerObject
            });
        }
        List<Tile> tilesInRadius = value.GetTilesInRadius(playerObject.noiseRadius, true);
        foreach (Tile tile4 in tilesInRadius) {
            BoardObjectIdentifier boardObjectIdentifier2 = new BoardObjectIdentifier(mapData, ResolveIdentifier.Noise, playerObject, string.Empty);
            new SpawnObjectEffects(priorityBoardAct, boardObjectIdentifier2, tile4, new int[0]);
        }
        int num = -1;
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Shoot(playerObject, values, num, false));
        new AdjustValueEffects(priorityBoardAct, playerObject.ammo.CreateValueChangeObject((short)((int)playerObject.ammo.GetValue() + num)));
        PassiveFastFingers gear2;
        // Fast fingers may instantly refill ammo after the shot.
        if (playerObject.ContainsAddition(out gear2) && BPRandom.PassedRandomCheck(gear2.reloadChance)) {
            // Shows the refill from the pre-shot count: with 2 of 6 ammo, 6 - 2 + 1 = 5 bullets.
            num = (int)playerObject.maxAmmo.GetValue() - (int)playerObject.ammo.GetValue() - num;
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Reload(playerObject, num, false));
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.TriggerPassiveAbility(playerObject, false));
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Particle(playerObject, ParticleType.PassiveSkill, 2f, 0f, false));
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
