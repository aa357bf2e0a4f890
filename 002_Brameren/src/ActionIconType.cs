/// <summary>
/// Enumerates action icon kinds with implicit values, from None at 0, the default, through
/// DemolitionistReloadThird at 21.
/// </summary>
public enum ActionIconType
{
    None,
    Skip,
    Reload,
    Shoot,
    Mine,
    Move,
    Punch,
    SixShooter,
    ExplosiveShells,
    SlugShot,
    Comeback,
    Ricochet,
    ShortFuse,
    CheckTheTraps,
    TriggerHappy,
    SmokingGuns,
    EnergyBurst,
    Whittle,
    Sabotage,
    DemolitionistReloadFirst,
    DemolitionistReloadSecond,
    DemolitionistReloadThird
}
