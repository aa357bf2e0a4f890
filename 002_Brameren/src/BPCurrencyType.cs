public enum BPCurrencyType
{
	/// <summary>
	/// default(BPCurrencyType), 0, is None: it names no currency.
	/// </summary>
	None = 0,
	Gold = 1,
	Stars,
	Spurs,
	Fame,
	XP,
}
