/// <summary>
/// Enumerates animation events with fixed values 0 to 52. Every member but None carries an
/// AnimatedEventType attribute holding two flags: most events use false then true, a few use false
/// twice, and only Afflicted and Idle set the first flag.
/// </summary>
public enum AnimationEventType
{
    /// <summary>
    /// No event; it has no AnimatedEventType, so nothing plays for it.
    /// </summary>
    None = 0,
    [AnimatedEventType(false, true)]
    Bleed = 1,
    /// <summary>
    /// Death, like Move, Fling and Knockback, sets both flags false, unlike the false-true pattern
    /// most events use.
    /// </summary>
    [AnimatedEventType(false, false)]
    Death = 2,
    [AnimatedEventType(false, false)]
    Move = 3,
    [AnimatedEventType(false, true)]
    PointScore = 4,
    [AnimatedEventType(false, true)]
    Push = 5,
    [AnimatedEventType(false, true)]
    Reload = 6,
    [AnimatedEventType(false, true)]
    Remove = 7,
    [AnimatedEventType(false, true)]
    Shoot = 8,
    [AnimatedEventType(false, true)]
    Spawn = 9,
    [AnimatedEventType(false, true)]
    Struggle = 10,
    [AnimatedEventType(false, true)]
    Poison = 11,
    [AnimatedEventType(false, true)]
    Attack = 12,
    [AnimatedEventType(false, false)]
    Fling = 13,
    [AnimatedEventType(false, true)]
    Bound = 14,
    [AnimatedEventType(false, true)]
    SpawnTrap = 15,
    [AnimatedEventType(false, true)]
    ToggleVisibility = 16,
    [AnimatedEventType(false, true)]
    TriggerPassiveAbility = 17,
	[AnimatedEventType(false, true)]
	FlyOff = 18,
    [AnimatedEventType(false, true)]
    Jump = 19,
    [AnimatedEventType(false, true)]
    MountHorse = 20,
    [AnimatedEventType(false, true)]
    Throw = 21,
    [AnimatedEventType(false, true)]
    Punch = 22,
    /// <summary>
    /// Knockback uses false-false flags while Push at 5 uses false-true, so the two are handled
    /// differently wherever those flags are read.
    /// </summary>
    [AnimatedEventType(false, false)]
    Knockback = 23,
    [AnimatedEventType(false, true)]
    LookAt = 24,
    /// <summary>
    /// AdjustAmmo and AdjustMaxAmmo at 41 are separate values with the same flag pair.
    /// </summary>
    [AnimatedEventType(false, true)]
    AdjustAmmo = 25,
    [AnimatedEventType(false, true)]
    SpawnTrapMove = 26,
    [AnimatedEventType(false, true)]
    SpawnTrapJump = 27,
    [AnimatedEventType(false, true)]
    CreateAilment = 28,
    [AnimatedEventType(false, true)]
    UpdateAilment = 29,
    [AnimatedEventType(false, true)]
    RemoveAilment = 30,
    [AnimatedEventType(false, true)]
    Confused = 31,
    [AnimatedEventType(false, true)]
    Sleep = 32,
    [AnimatedEventType(false, true)]
    WantedBounty = 33,
    [AnimatedEventType(false, true)]
    TriggerTrap = 34,
    [AnimatedEventType(false, true)]
    Agitate = 35,
    [AnimatedEventType(false, true)]
    Hit = 36,
    /// <summary>
    /// Afflicted is the only event besides Idle whose first flag is true and second false.
    /// </summary>
    [AnimatedEventType(true, false)]
    Afflicted = 37,
    [AnimatedEventType(false, true)]
    Instantiate = 38,
    [AnimatedEventType(false, true)]
    UseGear = 39,
    [AnimatedEventType(false, true)]
    Paralyze = 40,
    [AnimatedEventType(false, true)]
    AdjustMaxAmmo = 41,
    [AnimatedEventType(false, true)]
    TriggerActiveAbility = 42,
    [AnimatedEventType(false, true)]
    ArmSwing = 43,
    [AnimatedEventType(false, true)]
    FakeDeath = 44,
    [AnimatedEventType(false, true)]
    Teleport = 45,
    [AnimatedEventType(false, true)]
    Burn = 46,
    [AnimatedEventType(false, true)]
    GearThrow = 47,
    [AnimatedEventType(false, true)]
    ShowEmote = 48,
    [AnimatedEventType(false, true)]
    DisableGear = 49,
    [AnimatedEventType(false, true)]
    Particle = 50,
    /// <summary>
    /// ColorParticle at 51 comes just before Idle, and every value from 0 to 52 is taken, so a new
    /// event needs a value above 52.
    /// </summary>
    [AnimatedEventType(false, true)]
    ColorParticle = 51,
    /// <summary>
    /// The idle state itself, the one every event with exitToIdle returns to.
    /// </summary>
    [AnimatedEventType(true, false)]
    Idle = 52
}
