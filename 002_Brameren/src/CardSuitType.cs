/*
 * Four suits numbered 0 to 3 with lowercase Identifier strings; Hearts is default.
 */
using IdentifierExtensions;

public enum CardSuitType
{
    [Identifier("hearts")]
    Hearts,
    [Identifier("diamonds")]
    Diamonds,
    [Identifier("clubs")]
    Clubs,
    [Identifier("spades")]
    Spades,
}
