/*
 * Captures an action-relay ailment's relay duration, its trigger and transmitted action
 * identifiers and its receiver for saving, and rebuilds the ailment from map data on load.
 */
using UnityEngine;

public class ActionRelayAilmentSaveData : AilmentSaveData
{
    public short relayDuration;
    public ActionSettingsIdentifier triggerAction;
    public ActionSettingsIdentifier transmittedAction;
    public short receiverID;

    public ActionRelayAilmentSaveData(ActionRelayAilment ailment) : base(ailment)
    {
        triggerAction = ailment.triggerAction;
        transmittedAction = ailment.transmittedAction;
        // The receiver is stored by its unique identifier rather than by reference, so the saved
        // record holds no object reference.
        receiverID = ailment.receiver.uniqueIdentifier;
        relayDuration = ailment.relayDuration;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new ActionRelayAilment(mapData, this);
    }
}
