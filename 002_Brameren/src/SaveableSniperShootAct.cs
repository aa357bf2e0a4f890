/*
 * Turns a sniper shot at a stored tile into a shooting act from the player's current tile. Holding
 * PassiveQuickDrawGloves raises it from MediumShoot to FastShoot and adds a callback that triggers
 * the gloves. The act reveals the shooter, spawns a gun target spot on the target and noise around
 * the shooter, and plays the shot. It also spends one ammo and reports a shoot action both to the
 * player and to quests.
 */
using System;
using System.Collections.Generic;

public class SaveableSniperShootAct : NewSaveableBoardAct
{
    public string tile;

    public SaveableSniperShootAct(BoardObject boardObject, Tile tile) : base(boardObject)
    {
        this.tile = tile.TileLocationToString();
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject)
    {
        playerObject.punished = false;
        Tile target = mapData.GetTile(this.tile);

        Tile playerTile = playerObject.currentPosition.GetValue();
        PriorityBoardAct priorityBoardAct;
        // The gloves are triggered only when the player holds them, and their callback is queued
        // before every other effect of the act.
        if (playerObject.ContainsAddition(out PassiveQuickDrawGloves passiveQuickDrawGloves))
        {
            priorityBoardAct = new PriorityBoardAct((int)playerObject, Priority.FastShoot, false);
            new CallbackEffects(priorityBoardAct, new Action<object[]>(Callback_TriggerGear), new object[]
            {
                passiveQuickDrawGloves
            });
        }
        else
        {
            priorityBoardAct = new PriorityBoardAct((int)playerObject, Priority.MediumShoot, false);
        }

        priorityBoardAct.SetPreventivePreset_Shoot(playerTile);
        BoardObjectIdentifier boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.GunTargetSpot, playerObject, string.Empty);
        new CallbackEffects(priorityBoardAct, new Action<object[]>(RevealCallback), new object[] {playerObject});
        // The target spot carries the shooter in its owner array, while the noise spawns below
        // carry none.
        new SpawnObjectEffects(priorityBoardAct, boardObjectIdentifier, target, new int[]
        {
            (int)playerObject
        });

        // Spawn noise object
        List<Tile> noiseTiles = playerTile.GetTilesInRadius(playerObject.noiseRadius, true);
        foreach (Tile noiseTile in noiseTiles)
        {
            boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.Noise, playerObject, string.Empty);
            new SpawnObjectEffects(priorityBoardAct, boardObjectIdentifier, noiseTile, new int[0]);
        }

        // One shot costs one ammo: the shoot animation and the value change both use -1, so ammo 3
        // becomes 2. The new value is computed from ammo at queue time.
        int ammoChange = -1;
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.ToggleVisibility((int)playerObject, true, new List<long>(), false));
        List<Tile> tiles = new List<Tile>();
        tiles.Add(target);
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Shoot((int)playerObject, tiles, ammoChange, false));
        new AdjustValueEffects(priorityBoardAct, playerObject.ammo.CreateValueChangeObject((short)(playerObject.ammo.GetValue() + ammoChange)));
        new TriggerPlayerAction(priorityBoardAct, playerObject, ActionType.ShootAction, new object[0]);
        new QuestActionEffects(priorityBoardAct, playerObject, ActionType.ShootAction);
    }

    private void RevealCallback(object[] extraData)
    {
        PlayerObject playerObject = (PlayerObject)extraData[0];
        SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.AddInteraction(playerObject, null, ActionSettingsIdentifier.Show);
    }

    /// <summary>
    /// Receives, as the only array element, the gloves found in CreateBoardActSub.
    /// </summary>
    private void Callback_TriggerGear(object[] data)
    {
        PassiveQuickDrawGloves passiveQuickDrawGloves = data[0] as PassiveQuickDrawGloves;
        passiveQuickDrawGloves.Trigger();
    }

    public override string GetActPrimaryTargetCoordinates()
    {
        return this.tile;
    }
}
