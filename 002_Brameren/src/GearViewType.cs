/// <summary>
/// Four display states valued 0 to 3; Normal is the default.
/// </summary>
public enum GearViewType
{
    Normal,
    Locked,
    Cooldown,
    IncompatibleWithClass
}
