/*
 * Throws TNT at a tile as a shoot-type act. The priority is FastShoot with PassiveQuickDrawGloves,
 * which are also triggered, and MediumFastShoot otherwise. The TNT's identifier is reserved when
 * the act is built so the throw animation can name it, but the object is created only by the
 * SpawnTNT callback. The act also spends one ammo and fires the shoot player action and the shoot
 * quest action.
 */
using LinqExtensions;
using UnityEngine;
using System;
public class SaveableDemolitionistThrowAct : NewSaveableBoardAct {
    public SaveableDemolitionistThrowAct(BoardObject boardObject, Tile tile) : base(boardObject) {
        this.tile = tile.TileLocationToString();
    }
    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        playerObject.punished = false;
        Tile tile = mapData.GetTile(this.tile);
        Tile throwerTile = playerObject.currentPosition.GetValue();
        PriorityBoardAct priorityBoardAct;
        PassiveQuickDrawGloves gear;
        if (playerObject.ContainsAddition(out gear)) {
            priorityBoardAct = new PriorityBoardAct(playerObject, Priority.FastShoot, false);
            new CallbackEffects(priorityBoardAct, new Action<object[]>(this.Callback_TriggerGear), new object[] {
                gear
            });
        }
        else {
            priorityBoardAct = new PriorityBoardAct(playerObject, Priority.MediumFastShoot, false);
        }
        priorityBoardAct.SetPreventivePreset_Shoot(throwerTile);
        BoardObjectIdentifier boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.TNT, playerObject, string.Empty);
        // SpawnTNT receives the identifier, tile and thrower through extraData in this order,
        // matching its casts.
        new CallbackEffects(priorityBoardAct, new Action<object[]>(this.SpawnTNT), new object[] {
            boardObjectIdentifier,
            tile,
            playerObject
        });
        // The ammo change is applied to the value read at build time, so ammo 2 queues a change to
        // 1.
        int ammoChange = -1;
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Throw(playerObject, boardObjectIdentifier.reservedIdentifier, tile, -1, false));
        new AdjustValueEffects(priorityBoardAct, playerObject.ammo.CreateValueChangeObject((short)(playerObject.ammo.GetValue() + ammoChange)));
        new TriggerPlayerAction(priorityBoardAct, playerObject, ActionType.ShootAction, new object[0]);
        new QuestActionEffects(priorityBoardAct, playerObject, ActionType.ShootAction);
    }
    private void SpawnTNT(object[] extraData) {
        BoardObjectIdentifier boardObjectIdentifier = extraData[0] as BoardObjectIdentifier;
        Tile tile = extraData[1] as Tile;
        PlayerObject playerObject = extraData[2] as PlayerObject;
        BoardObject dynamite = boardObjectIdentifier.CreateBoardObject(tile);
        // When the thrower carries a ShortFuseAilment, the new TNT's CustomTriggerTimerAilment
        // gets a timer of 1 with 1 remaining. This requires the created object to have that
        // ailment.
        if (playerObject.ailments.AnySafe((BaseAilment i) => {
            return i is ShortFuseAilment;
        })) {
            CustomTriggerTimerAilment customTriggerTimerAilment = dynamite.ailments.Find((BaseAilment i) => {
                return i is CustomTriggerTimerAilment;
            }) as CustomTriggerTimerAilment;
            customTriggerTimerAilment.timer = 1;
            customTriggerTimerAilment.timerRemaining = 1;
        }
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
