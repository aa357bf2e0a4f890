/*
 * Byte-backed spawn kinds valued 1 to 5; Player's label is "Character" rather than its own name.
 */
using IdentifierExtensions;

public enum MapSpawnObjectType : byte
{
    [Identifier("Character")]
    Player = 1,
    [Identifier("Hazard")]
    Hazard = 2,
    [Identifier("Obstacle")]
    Obstacle = 3,
    [Identifier("Helper")]
    Helper = 4,
    [Identifier("Resolve")]
    Resolve = 5
}
