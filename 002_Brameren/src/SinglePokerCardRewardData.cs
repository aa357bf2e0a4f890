/// <summary>
/// A reward of poker cards that also records a gold amount, where -1 means the cards were not
/// converted to gold.
/// </summary>
public class SinglePokerCardRewardData : SingleRewardData
{
    public int turnedtoGoldAmount;

    public bool DidTurnIntoGold
    {
        get
        {
            return turnedtoGoldAmount != -1;
        }
    }

    public SinglePokerCardRewardData(RewardCategory category, string identifier, string value, int turnedtoGoldAmount)
        : base(category, identifier, value)
    {
        this.turnedtoGoldAmount = turnedtoGoldAmount;
    }
}
