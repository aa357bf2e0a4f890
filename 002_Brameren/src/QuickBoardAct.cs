/// <summary>
/// Board act that enqueues itself with the scene's BoardManager quick-act manager on construction,
/// and stays unregistered when no BoardManager exists.
/// </summary>
public class QuickBoardAct : NewBoardAct {
    public QuickBoardAct(int boardObjectIdentifier, bool simultanious = false) : base(boardObjectIdentifier) {
        if (!SingleSceneSingleton<BoardManager>.Exists) {
            return;
        }
        SingleSceneSingleton<BoardManager>.Instance.quickActManager.AddBoardAct(this, simultanious);
    }
}
