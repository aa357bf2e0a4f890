namespace Brameren
{
    /// <summary>
    /// The kind of a DataValue: Int holds a boxed long, Float a boxed double, Str a string, and
    /// List and Dictionary the parsed List&lt;ParseNode&gt; of the array or object.
    /// </summary>
    public enum DataType
    {
        Int,
        Float,
        Str,
        List,
        Dictionary,
    }
}
