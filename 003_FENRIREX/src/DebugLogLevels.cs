namespace FENRIREX
{
    /// <summary>
    /// How much FENRIREXDebug writes, from the least (OnlyErrors) to the most (All); FENRIREXDebug
    /// compares the levels by this order.
    /// </summary>
    public enum DebugLogLevels
    {
        OnlyErrors,
        Normal,
        Important,
        All,
    }
}
