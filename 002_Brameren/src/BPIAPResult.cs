/// <summary>
/// Five purchase outcomes numbered 0 to 4; Unknown is the default value.
/// </summary>
public enum BPIAPResult
{
    Unknown,
    ErrorUnavailable,
    ErrorOnPurchase,
    Cancelled,
    Success,
}
