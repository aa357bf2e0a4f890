/// <summary>
/// Effect that reports the player's move, reload or shoot to their match resolve data, unless the
/// board is running from save data. Any other action type does nothing.
/// </summary>
public class QuestActionEffects : NewBoardActEffects
{
    PlayerObject playerObject;
    ActionType actionType;

    public QuestActionEffects(NewBoardAct boardAct, PlayerObject playerObject, ActionType actionType) : base(boardAct)
    {
        this.playerObject = playerObject;
        this.actionType = actionType;
    }

    public override void Perform()
    {
        if (SingleSceneSingleton<BoardManager>.Instance.usingSaveData) // dont sync achievements if using savedata
            return;

        MatchResolveData matchData = playerObject.playerData.MatchResolveData;
        switch (actionType)
        {
			case ActionType.MoveAction: matchData.OnMove(); break;
            case ActionType.ReloadAction: matchData.OnReload(); break;
            case ActionType.ShootAction: matchData.OnShoot(); break;
        }
    }
}
