namespace Brameren
{
    /// <summary>
    /// The area a Debug message belongs to; it prefixes the message.
    /// </summary>
    public enum LogMode
    {
        Pooling,
    }
}
