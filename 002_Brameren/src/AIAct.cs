/// <summary>
/// A board action paired with a flag for whether it should be prioritized.
/// </summary>
public struct AIAct
{
    public NewSaveableBoardAct boardAct;
    public bool prioritize;
}
