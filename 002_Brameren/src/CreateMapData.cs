/// <summary>
/// Plain struct holding match rules, a map, and arrays of player strings and class identifiers.
/// </summary>
public struct CreateMapData
{
    public MatchRulesIdentifier matchRulesIdentifier;
    public string[] players;
    public PlayerClassIdentifier[] classes;
    public MapIdentifier mapIdentifier;
}
