/*
 * Builds a melee gear act on a target tile under MediumShoot priority with a shoot preset. It
 * reveals the attacker, puts a gun target spot on the tile, marks the gear used and plays the
 * use-gear and attack animations. Unlike the shooting acts, it spawns no noise and spends no ammo.
 */
using System;
using System.Collections.Generic;
public class SaveableBowieKnifeAct : SaveableGearAct {
    public SaveableBowieKnifeAct(BoardObject boardObject, int gearIndex, Tile tile) : base(boardObject, gearIndex) {
        this.tile = tile.TileLocationToString();
    }
    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        playerObject.punished = false;
        Tile tile = mapData.GetTile(this.tile);
        Tile value = playerObject.currentPosition.GetValue();
        PriorityBoardAct priorityBoardAct = new PriorityBoardAct(playerObject, Priority.MediumShoot, false);
        priorityBoardAct.SetPreventivePreset_Shoot(value);
        // RevealCallback registers a Show interaction for the attacker through the extra
        // interaction manager. It is paired with the ToggleVisibility animation queued next.
        new CallbackEffects(priorityBoardAct, new Action<object[]>(this.RevealCallback), new object[] {
            playerObject
        });
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.ToggleVisibility(playerObject, true, new List<long>(), false));
        BoardObjectIdentifier boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.GunTargetSpot, playerObject, string.Empty);
        // The attacker is passed to the spawn as an int id along with the target tile.
        new SpawnObjectEffects(priorityBoardAct, boardObjectIdentifier, tile, new int[] {
            playerObject
        });
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new GearUsedCall(priorityBoardAct, playerObject, this.gearIndex);
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.UseGear(playerObject, this.gearIndex, false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Attack(playerObject, tile, false));
    }
    private void RevealCallback(object[] extraData) {
        PlayerObject playerObject = (PlayerObject)extraData[0];
        SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.AddInteraction(playerObject, null, ActionSettingsIdentifier.Show);
    }
    public override string GetActPrimaryTargetCoordinates() {
        return this.tile;
    }
    public string tile;
}
