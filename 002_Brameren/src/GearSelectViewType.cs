/// <summary>
/// Four positions valued 0 to 3: Single, then Left, Middle and Right.
/// </summary>
public enum GearSelectViewType
{
    Single,
    Left,
    Middle,
    Right
}
