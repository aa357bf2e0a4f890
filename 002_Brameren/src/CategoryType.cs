/*
 * Thirty-two categories numbered 1 to 32, each tagged with an Identifier string equal to its
 * member name, where 0 names no member and so is the default.
 */
using IdentifierExtensions;

public enum CategoryType
{
    /// <summary>
    /// Nothing is set to 1 and every later member counts up by one, so inserting a member anywhere
    /// renumbers all members below it.
    /// </summary>
    [Identifier("Nothing")]
    Nothing = 1,
    [Identifier("Invalid")]
    Invalid,
    [Identifier("Death")]
    Death,
    [Identifier("Push")]
    Push,
    [Identifier("Struggle")]
    Struggle,
    [Identifier("Remove")]
    Remove,
    [Identifier("Bleed")]
    Bleed,
    [Identifier("Score")]
    Score,
    [Identifier("Bound")]
    Bound,
    [Identifier("MountHorse")]
    MountHorse,
    [Identifier("Poison")]
    Poison,
    [Identifier("PushRandom")]
    PushRandom,
    [Identifier("Stuck")]
    Stuck,
    [Identifier("Visibility")]
    Visibility,
    [Identifier("Knockback")]
    Knockback,
    [Identifier("CustomTrigger")]
    CustomTrigger,
    [Identifier("AdjustAmmo")]
    AdjustAmmo,
    [Identifier("Sleep")]
    Sleep,
    [Identifier("Confuse")]
    Confuse,
    [Identifier("ArrowUp")]
    ArrowUp,
    [Identifier("Paralyze")]
    Paralyze,
    [Identifier("SpearUp")]
    SpearUp,
    [Identifier("PassiveThickSkin")]
    PassiveThickSkin,
    [Identifier("PassiveReflexes")]
    PassiveReflexes,
    [Identifier("ActiveComeback")]
    ActiveComeback,
    [Identifier("Burn")]
    Burn,
    [Identifier("MineUp")]
    MineUp,
    [Identifier("ActionRelay")]
    ActionRelay,
    [Identifier("KnifeUp")]
    KnifeUp,
    [Identifier("ActiveSabotage")]
    ActiveSabotage,
    [Identifier("PassiveSwindle")]
    PassiveSwindle,
    /// <summary>
    /// Particle is the last member and comes to 32: Nothing is 1 and the count climbs by one per
    /// member, for example Poison is 11 and Burn is 26.
    /// </summary>
    [Identifier("Particle")]
    Particle,
}
