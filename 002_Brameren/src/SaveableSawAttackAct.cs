/*
 * Records a saw attack on one tile as a gear act, storing the target as a location string. At
 * resolution it queues a MediumShoot act from the player's current tile. That act reveals the
 * player, spawns a Saw object owned by the player on the target, marks the gear used, and plays
 * the gear and attack animations.
 */
using System;
using System.Collections.Generic;

public class SaveableSawAttackAct : SaveableGearAct
{
    public string tile;

    public SaveableSawAttackAct(BoardObject boardObject, int gearIndex, Tile tile) : base(boardObject, gearIndex)
    {
        this.tile = tile.TileLocationToString();
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject)
    {
        playerObject.punished = false;
        // The stored string is looked up in the map passed in at resolution time.
        Tile tile = mapData.GetTile(this.tile);

        Tile origin = playerObject.currentPosition.GetValue();
        PriorityBoardAct priorityBoardAct = new PriorityBoardAct((int)playerObject, Priority.MediumShoot, false);
        priorityBoardAct.SetPreventivePreset_Shoot(origin);
        new CallbackEffects(priorityBoardAct, new Action<object[]>(RevealCallback), new object[] {playerObject});

        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.ToggleVisibility((int)playerObject, true, new List<long>(), false));
        BoardObjectIdentifier boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.Saw, playerObject, string.Empty);
        new SpawnObjectEffects(priorityBoardAct, boardObjectIdentifier, tile, new int[]
        {
            (int)playerObject
        });
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new GearUsedCall(priorityBoardAct, playerObject, this.gearIndex);
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.UseGear((int)playerObject, this.gearIndex, false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Attack((int)playerObject, tile, false));
    }

    private void RevealCallback(object[] extraData)
    {
        PlayerObject playerObject = (PlayerObject)extraData[0];
        // The Show interaction is added with no second player; it concerns only the acting player.
        SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.AddInteraction(playerObject, null, ActionSettingsIdentifier.Show);
    }

    public override string GetActPrimaryTargetCoordinates()
    {
        return this.tile;
    }
}
