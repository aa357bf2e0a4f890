/// <summary>
/// Reward tiers from Common to Legendary, then Gold and Gear; values 0 to 6.
/// </summary>
public enum PokerHandRewardType
{
	Common,
	Uncommon,
	Rare,
	Epic,
	Legendary,
	Gold,
	Gear
}
