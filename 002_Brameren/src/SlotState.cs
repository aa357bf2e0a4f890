/// <summary>
/// None is -1, so a field left at its default reads Empty, not None.
/// </summary>
public enum SlotState
{
    None = -1,
    Empty,
    Idle,
    Countdown,
    Ready
}
