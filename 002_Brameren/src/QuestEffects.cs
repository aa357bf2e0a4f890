/// <summary>
/// Board-act effect that reports a quest event for one player: Perform reads that player's
/// MatchResolveData and, for Bucked (the only QuestEvent value), calls OnBucked. While BoardManager
/// reports usingSaveData it returns at once, so acts resolved from save data leave MatchResolveData
/// untouched.
/// </summary>
public class QuestEffects : NewBoardActEffects {
    public QuestEffects(NewBoardAct boardAct, PlayerObject playerObject, QuestEffects.QuestEvent questEvent) : base(boardAct) {
        this.playerObject = playerObject;
        this.questEvent = questEvent;
    }
    public override void Perform() {
        if (SingleSceneSingleton<BoardManager>.Instance.usingSaveData) {
            return;
        }
        MatchResolveData matchResolveData = this.playerObject.playerData.MatchResolveData;
        QuestEffects.QuestEvent questEvent = this.questEvent;
        if (questEvent != QuestEffects.QuestEvent.Bucked) {
            return;
        }
        matchResolveData.OnBucked();
    }
    private PlayerObject playerObject;
    private QuestEffects.QuestEvent questEvent;
    public enum QuestEvent {
        Bucked
    }
}
