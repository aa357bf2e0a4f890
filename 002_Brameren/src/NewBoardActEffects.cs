/// <summary>
/// Constructing an effect adds it to the act's effect list automatically; no separate add call is
/// needed.
/// </summary>
public abstract class NewBoardActEffects
{
    public NewBoardActEffects(NewBoardAct boardAct)
    {
        boardAct.boardActEffects.Add(this);
    }

    public abstract void Perform();
}
