/// <summary>
/// Six flyoff kinds valued 0 to 5, with Icon as the default.
/// </summary>
public enum FlyoffType
{
    Icon,
    ShortText,
    LongText,
    Gold,
    Skull,
    CommonFlyoffText
}
