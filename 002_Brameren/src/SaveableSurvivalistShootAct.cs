/*
 * Resolves a survivalist shot at a stored tile as a SlowShoot act, or as a FastShoot act that also
 * triggers the gloves when the player holds PassiveQuickDrawGloves. It spawns a gun target spot
 * and an arrow on the target, both owned by the shooter. It then plays a throw of that arrow,
 * spends one ammo and reports a quest shoot action. No noise objects are spawned.
 */
using System;

public class SaveableSurvivalistShootAct : NewSaveableBoardAct
{
    public string tile;

    public SaveableSurvivalistShootAct(BoardObject boardObject, Tile tile) : base(boardObject)
    {
        this.tile = tile.TileLocationToString();
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject)
    {
        playerObject.punished = false;
        Tile target = mapData.GetTile(this.tile);

        Tile playerTile = playerObject.currentPosition.GetValue();
        PriorityBoardAct priorityBoardAct;
        // Without the gloves, this shot uses SlowShoot, below the sniper's MediumShoot.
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
            priorityBoardAct = new PriorityBoardAct((int)playerObject, Priority.SlowShoot, false);
        }

        priorityBoardAct.SetPreventivePreset_Shoot(playerTile);
        BoardObjectIdentifier boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.GunTargetSpot, playerObject, string.Empty);
        new SpawnObjectEffects(priorityBoardAct, boardObjectIdentifier, target, new int[]
        {
            (int)playerObject
        });

        // The identifier is reassigned to the arrow, so the throw animation below uses the arrow's
        // reserved identifier.
        boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.Arrow, playerObject, string.Empty);
        new SpawnObjectEffects(priorityBoardAct, boardObjectIdentifier, target, new int[]
        {
            (int)playerObject
        });

        // One arrow costs one ammo, so ammo 2 becomes 1, computed from the value at queue time.
        int ammoChange = -1;
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Throw((int)playerObject, boardObjectIdentifier.reservedIdentifier, target, ammoChange, false));
        new AdjustValueEffects(priorityBoardAct, playerObject.ammo.CreateValueChangeObject((short)(playerObject.ammo.GetValue() + ammoChange)));
        new QuestActionEffects(priorityBoardAct, playerObject, ActionType.ShootAction);
    }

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
