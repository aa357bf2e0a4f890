/*
 * Three area filters valued 0 to 2, with Anywhere as the default.
 */
using IdentifierExtensions;

public enum MapAreaType
{
    [Identifier("Anywhere")]
    Anywhere,
    [Identifier("Outside")]
    Outside,
    [Identifier("Inside")]
    Inside
}
