/// <summary>
/// Names four behaviours, each tagged with a readable identifier string through the Identifier
/// attribute.
/// </summary>
public enum AIType
{
    [IdentifierExtensions.Identifier("Move To Player")] MoveToPlayer,
    [IdentifierExtensions.Identifier("Miss Player")] MissPlayer,
    [IdentifierExtensions.Identifier("Normal Shoot")] NormalShoot,
    [IdentifierExtensions.Identifier("Normal Move")] NormalMove
}
