/// <summary>
/// Board act that adds itself to the board's finalize list on construction, unless no BoardManager
/// exists.
/// </summary>
public class FinalizeBoardAct : NewBoardAct
{
    public FinalizeBoardAct(int boardObjectIdentifier) : base(boardObjectIdentifier)
    {
        if (!SingleSceneSingleton<BoardManager>.Exists)
            return;

        SingleSceneSingleton<BoardManager>.Instance.finalizeActs.Add(this);
    }
}
