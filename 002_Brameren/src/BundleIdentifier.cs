/*
 * A short-backed bundle enum with explicit values, where None is 0 and is the default, and each
 * member carries an Identifier string.
 */
using IdentifierExtensions;

public enum BundleIdentifier : short
{
    /// <summary>
    /// No bundle.
    /// </summary>
    [Identifier("None")]
    None = 0,

    [Identifier("Howdy")]
    Howdy = 1,

    [Identifier("HowdyPromo")]
    HowdyPromo = 2,
}
