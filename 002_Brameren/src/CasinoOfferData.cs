/// <summary>
/// Plain data holder for one casino offer: indices locating its hand, hand reward and reward
/// detail, a claimed flag held as an int, and a reward-ad flag; the one-argument constructor leaves
/// the rest at defaults.
/// </summary>
public class CasinoOfferData
{
    public int offerIndex;
    public int handIndex;
    public int handRewardIndex;
    public int rewardDetailIndex;
    public int isClaimed;
    public bool rewardAd;


    public CasinoOfferData(int offerIndex)
    {
        this.offerIndex = offerIndex;
    }

    public CasinoOfferData(int offerIndex, int handIndex,
    int handRewardIndex, int rewardDetailIndex,
    int isClaimed, bool rewardAd)
    {
        this.offerIndex = offerIndex;
        this.handIndex = handIndex;
        this.handRewardIndex = handRewardIndex;
        this.rewardDetailIndex = rewardDetailIndex;
        this.isClaimed = isClaimed;
        this.rewardAd = rewardAd;
    }
}
