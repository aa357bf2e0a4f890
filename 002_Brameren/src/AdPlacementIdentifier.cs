/// <summary>
/// Ad placements as short values with identifier strings; None is 0, the default value of the type.
/// </summary>
public enum AdPlacementIdentifier : short
{
    [IdentifierExtensions.Identifier("None")]
    None,
    [IdentifierExtensions.Identifier("Casino")]
    Casino,
    [IdentifierExtensions.Identifier("PeddlerStrongbox")]
    PeddlerStrongbox,
    [IdentifierExtensions.Identifier("PeddlerRandomReward")]
    PeddlerRandomReward
}
