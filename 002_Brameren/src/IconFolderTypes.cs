/// <summary>
/// Fourteen folder kinds valued 0 to 13 in declaration order; Icons is the default.
/// </summary>
public enum IconFolderTypes
{
    Icons,
    Classes,
    Hazards,
    Helpers,
    Obstacles,
    Gears,
    Skills,
    PokerCards,
    StrongBoxes,
    PokerBoxes,
    Bank,
    TownRules,
    Peddler,
    MapBackgrounds,
}
