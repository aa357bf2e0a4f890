/*
 * Reload act for the demolitionist under Reload priority. It plays a reload animation with no ammo
 * change, adds one to the reloads value of the player's DemolitionistReloadCounter ailment, and
 * records a reload quest action.
 */
using LinqExtensions;

public class SaveableDemolitionistReloadAct : NewSaveableBoardAct
{
    public SaveableDemolitionistReloadAct(BoardObject boardObject) : base(boardObject)
    {
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject)
    {
        playerObject.punished = false;
        PriorityBoardAct priorityBoardAct = new PriorityBoardAct(playerObject, Priority.Reload, false);
        priorityBoardAct.SetPreventivePreset_Reload();
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Reload(playerObject, 0, false));
        // Requires the player to carry a DemolitionistReloadCounter. The new count is computed
        // when the act is built, so reloads 2 queues a change to 3.
        DemolitionistReloadCounter demolitionistReloadCounter =
            playerObject.ailments.FindSafe((BaseAilment i) =>
                (object)i is DemolitionistReloadCounter) as DemolitionistReloadCounter;
        new AdjustValueEffects(priorityBoardAct,
            demolitionistReloadCounter.reloads.CreateValueChangeObject((short)((int)demolitionistReloadCounter.reloads.GetValue() + 1)));
        new QuestActionEffects(priorityBoardAct, playerObject, ActionType.ReloadAction);
    }
}
