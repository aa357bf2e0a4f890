using System.Linq;
using LinqExtensions;

/// <summary>
/// Source - target - interaction
/// </summary>
public class ActionRelayAilment : BaseAilment
{
    // Target processes interaction, after triggerAction is applied, receiver transmits transmittedAction
    // uniqueIdentifier gets the value of the target object

    public BoardObject receiver;
    /// <summary>
    /// Counts down once per early ailments phase; at zero or below the relay removes itself.
    /// </summary>
    public short relayDuration;
    public ActionSettingsIdentifier triggerAction;
    public ActionSettingsIdentifier transmittedAction;

    public ActionRelayAilment(MapData mapData, BoardObject target, BoardObject receiver, short relayDuration, ActionSettingsIdentifier triggerAction, ActionSettingsIdentifier transmittedAction) 
        : base(mapData, AilmentCategoryIdentifier.Other, target)
    {
        this.receiver = receiver;
        this.relayDuration = relayDuration;
        this.triggerAction = triggerAction;
        this.transmittedAction = transmittedAction;
    }

    public ActionRelayAilment(MapData mapData, ActionRelayAilmentSaveData saveData) 
        : base(mapData, AilmentCategoryIdentifier.Other, saveData)
    {
        receiver = mapData.GetBoardObject(saveData.receiverID);
        relayDuration = saveData.relayDuration;
        triggerAction = saveData.triggerAction;
        transmittedAction = saveData.transmittedAction;
    }

    /// <summary>
    /// The value change is queued on a board act, so the relay still handles interactions until the
    /// act runs.
    /// </summary>
    public override void PrePriority(Priority priority)
    {
        //only check during the early ailments priority
        if ((int)priority != (int)Priority.AilmentsEarly) { return; }

        // Counting starts at the first early phase, so a duration of 1 ends after one round.
        this.relayDuration -= 1;

        if (this.relayDuration <= 0)
        {
            PriorityBoardAct boardAct = new PriorityBoardAct((int)target, Priority.AilmentsEarly);
            new AdjustValueEffects(boardAct, this.remove.CreateValueChangeObject(true));
        }
    }

    public override AilmentSaveData CreateSaveData()
    {
        return new ActionRelayAilmentSaveData(this);
    }

    /// <summary>
    /// Triggered when any interaction in the list uses the trigger action; it adds one relay
    /// interaction per call however many entries match.
    /// </summary>
    public override void HandleInteraction(BoardObject interactor, CategoryType categoryType, System.Collections.Generic.List<InteractionData> interactionData)
    {
        // if any of the applied InteractionData actionsettingsIdentifier matches the trigger action, then the 
        // receiver object will transmit the interactionTransmission action
        if(!interactionData.AnySafe(i => i.actionSettingsIdentifier == this.triggerAction))
        {
            return;
        }
        
        // add an interaction from the receiver object to target object
        SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.AddInteraction(receiver, target, transmittedAction);
    }

}
