/// <summary>
/// Five icon kinds valued 0 to 4, with Skull as the default.
/// </summary>
public enum FlyOffIconType
{
    Skull,
    Poison,
    Bleed,
    MoveLocked,
    Sleep
}
