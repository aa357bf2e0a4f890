namespace Brameren
{
    /// <summary>
    /// The kind of a parsed value. The textual kinds sit together from Word to Raw, so ParsePair
    /// can compare any of them with a string: Let is an object key, Str a quoted string, Word a
    /// bare word (true, false, null or any unquoted text) and Raw an unquoted CSV cell.
    /// </summary>
    public enum ParseToken
    {
        Comma,
        Brace,
        Bracket,
        Int,
        Float,
        Word,
        Let,
        Str,
        Raw,
    }
}
