/// <summary>
/// Refills ammo to maxAmmo in a reload-priority act. The animation receives the number of rounds
/// restored, which is maxAmmo minus current ammo: with maxAmmo 6 and ammo 2 it shows 4, while ammo
/// is set to 6.
/// </summary>
public class SaveableReloadAct : NewSaveableBoardAct {
    public SaveableReloadAct(BoardObject boardObject) : base(boardObject) { }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        playerObject.punished = false;
        int ammoShift = playerObject.maxAmmo.GetValue() - playerObject.ammo.GetValue();

        PriorityBoardAct act = new PriorityBoardAct(playerObject, Priority.Reload);
        act.SetPreventivePreset_Reload();

        new PlayAnimationEffects(act, EffectsEvent.Reload(playerObject, ammoShift));
        new AdjustValueEffects(act, playerObject.ammo.CreateValueChangeObject(playerObject.maxAmmo.GetValue()));

        new QuestActionEffects(act, playerObject, ActionType.ReloadAction);
    }
}
