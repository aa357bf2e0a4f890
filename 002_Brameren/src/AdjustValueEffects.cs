/// <summary>
/// Board-act effect that, when performed, applies its stored VariableChange by calling
/// ChangeVariable.
/// </summary>
public class AdjustValueEffects : NewBoardActEffects
{
    VariableChange variableChange;

    public AdjustValueEffects(NewBoardAct boardAct, VariableChange variableChange) : base(boardAct)
    {
        this.variableChange = variableChange;
    }

    public override void Perform()
    {
        variableChange.ChangeVariable();
    }
}
