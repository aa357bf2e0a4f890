/*
 * Throws a cigar gear at a tile, setting that tile on fire, under MediumShoot priority with a
 * shoot preset. The act reveals the thrower, spawns a cigar object on the tile, marks the gear
 * used and plays the throw. It then removes the cigar and spawns a fire object on each tile in the
 * target list, with the thrower's tile as the fire's source.
 */
using System;
using System.Collections.Generic;
public class SaveableCigarThrowAct : SaveableGearAct {
    public SaveableCigarThrowAct(BoardObject boardObject, int gearIndex, Tile tile) : base(boardObject, gearIndex) {
        this.tile = tile.TileLocationToString();
    }
    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        playerObject.punished = false;
        Tile tile = mapData.GetTile(this.tile);
        // The fire area is a one-element list holding only the target tile, and the loop below
        // spawns one fire per entry.
        List<Tile> list = new List<Tile> {
            tile
        };
        Tile value = playerObject.currentPosition.GetValue();
        PriorityBoardAct priorityBoardAct = new PriorityBoardAct(playerObject, Priority.MediumShoot, false);
        priorityBoardAct.SetPreventivePreset_Shoot(value);
        new CallbackEffects(priorityBoardAct, new Action<object[]>(this.RevealCallback), new object[] {
            playerObject
        });
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.ToggleVisibility(playerObject, true, new List<long>(), false));
        BoardObjectIdentifier boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.Cigar, playerObject, string.Empty);
        new SpawnObjectEffects(priorityBoardAct, boardObjectIdentifier, tile, new int[] {
            playerObject
        });
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new GearUsedCall(priorityBoardAct, playerObject, this.gearIndex);
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.UseGear(playerObject, this.gearIndex, false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.GearThrow(playerObject, boardObjectIdentifier.reservedIdentifier, tile, 0, false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        // The cigar is removed through the same reserved identifier it was spawned and thrown
        // with.
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Remove(boardObjectIdentifier.reservedIdentifier, tile, false));
        foreach (Tile tile2 in list) {
            BoardObjectIdentifier boardObjectIdentifier2 = new BoardObjectIdentifier(mapData, ResolveIdentifier.Fire, playerObject, string.Empty);
            new SpawnSourceObjectEffects(priorityBoardAct, boardObjectIdentifier2, tile2, value, new int[] {
                playerObject
            });
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.SpecialSpawn(boardObjectIdentifier2.reservedIdentifier, tile2, false, false));
        }
    }
    private void RevealCallback(object[] extraData) {
        PlayerObject playerObject = (PlayerObject)extraData[0];
        SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.AddInteraction(playerObject, null, ActionSettingsIdentifier.Show);
        // Needs a gear in gears whose gearIndex matches this act's. That gear's remaining uses
        // drop by one when the reveal runs.
        BaseGear baseGear = playerObject.gears.Find((BaseGear i) => {
            return i.gearIndex == this.gearIndex;
        });
        baseGear.ReduceUsesRemaining();
    }
    public override string GetActPrimaryTargetCoordinates() {
        return this.tile;
    }
    public string tile;
}
