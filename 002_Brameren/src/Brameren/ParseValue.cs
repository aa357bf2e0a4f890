namespace Brameren
{
    /// <summary>
    /// A value as Parse.Text hands it to its callback. s points at the token's text, unescaped and
    /// ended by a 0 character; it stays valid only during the callback. i holds Int values and f
    /// Float values.
    /// </summary>
    public unsafe struct ParseValue
    {
        public char* s;
        public long i;
        public double f;
    }
}
