/// <summary>
/// What trading in a poker hand gives: cards of a rarity, gold, or a gear (value is then the
/// gear's identifier number); value is the amount otherwise.
/// </summary>
public class PokerHandRewardData
{
	public PokerHandRewardType rewardType;
	public int value;
}
