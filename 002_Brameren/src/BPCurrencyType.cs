public enum BPCurrencyType
{
	/// <summary>
	/// Numbering starts at 1, so default(BPCurrencyType), 0, names no currency.
	/// </summary>
	None = 0,
	Gold = 1,
	Stars,
	Spurs,
	Fame,
	XP,
}
