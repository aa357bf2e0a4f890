//made for trigger effects on player directly
public class TriggerPlayerAction : NewBoardActEffects
{
    private PlayerObject playerObject;
    private ActionType actionType;
    private object[] args;

    public TriggerPlayerAction(NewBoardAct boardAct, PlayerObject playerObject, ActionType actionType, params object[] args) : base(boardAct)
    {
        this.playerObject = playerObject;
        this.actionType = actionType;
        this.args = args;
    }

    /// <summary>
    /// Forwards the stored action type and args to the player's TriggerActionDone; args is an empty
    /// array when none were passed.
    /// </summary>
    public override void Perform()
    {
        this.playerObject.TriggerActionDone(actionType, args);
    }
}
