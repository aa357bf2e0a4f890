/// <summary>
/// Board act with a fixed priority that registers itself with the board's PriorityActManager on
/// construction, chained or listed simultaneously according to the flag.
/// </summary>
public class PriorityBoardAct : NewBoardAct
{
    public readonly Priority priority;

    public PriorityBoardAct(int boardObjectIdentifier, Priority priority, bool simulatious = false) : base(boardObjectIdentifier)
    {
        this.priority = priority;
        SingleSceneSingleton<BoardManager>.Instance.priorityActManager.AddBoardAct(this, simulatious);
    }
}
