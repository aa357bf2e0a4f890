/// <summary>
/// Enumerates ailment categories as short values 1 to 19, each tagged with an identifier string
/// that matches its member name.
/// </summary>
public enum AilmentCategoryIdentifier : short
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 of this type is no category.
    /// </summary>
    [IdentifierExtensions.Identifier("Bleed")] Bleed = 1,
    [IdentifierExtensions.Identifier("Bound")] Bound = 2,
    [IdentifierExtensions.Identifier("MountHorse")] MountHorse = 3,
    [IdentifierExtensions.Identifier("Poison")] Poison = 4,
    [IdentifierExtensions.Identifier("Sleep")] Sleep = 5,
    [IdentifierExtensions.Identifier("Confuse")] Confuse = 6,
    [IdentifierExtensions.Identifier("Other")] Other = 7,
    [IdentifierExtensions.Identifier("Stuck")] Stuck = 8,
    [IdentifierExtensions.Identifier("Paralyze")] Paralyze = 9,
    [IdentifierExtensions.Identifier("Burn")] Burn = 10,
    [IdentifierExtensions.Identifier("Minor")] Minor = 11,
    [IdentifierExtensions.Identifier("CustomTrigger")] CustomTrigger = 12,
    [IdentifierExtensions.Identifier("Disabled")] Disabled = 13,
    [IdentifierExtensions.Identifier("Mounted")] Mounted = 14,
    [IdentifierExtensions.Identifier("Immobilized")] Immobilized = 15,
    [IdentifierExtensions.Identifier("Damaging")] Damaging = 16,
    [IdentifierExtensions.Identifier("Buff")] Buff = 17,
    [IdentifierExtensions.Identifier("Snared")] Snared = 18,
    /// <summary>
    /// Upgrade at 19 is the highest value, and the trailing comma lets a new member follow without
    /// editing this line.
    /// </summary>
    [IdentifierExtensions.Identifier("Upgrade")] Upgrade = 19,
}
