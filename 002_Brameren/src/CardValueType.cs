/*
 * Thirteen card values numbered from 0, so Two through Ten each equal their pip minus two, for
 * example Ten is 8, and default(CardValueType) is Two, not an empty value.
 */
using IdentifierExtensions;

public enum CardValueType
{
    [Identifier("2")]
    Two,
    [Identifier("3")]
    Three,
    [Identifier("4")]
    Four,
    [Identifier("5")]
    Five,
    [Identifier("6")]
    Six,
    [Identifier("7")]
    Seven,
    [Identifier("8")]
    Eight,
    [Identifier("9")]
    Nine,
    [Identifier("10")]
    Ten,
    [Identifier("jack")]
    Jack,
    [Identifier("queen")]
    Queen,
    [Identifier("king")]
    King,
    [Identifier("ace")]
    Ace,
}
