/// <summary>
/// Converts a stored casino offer into the values a cell displays. The constructor casts the stored
/// reward index to a reward identifier and looks up that reward's poker hand. It reads a claimed
/// value of 1 as true. It reads a class card identifier only for class rewards; otherwise that
/// field keeps its enum default. Equals returns false for null and compares every field except
/// adReward.
/// </summary>
public class CasinoOfferCellData {

	public int offerIndex;
	public PokerHandRewardsIdentifier rewardIdentifier;
	public PokerHandsIdentifier handIdentifier;
	public bool claimed;
	public bool adReward; 
	public PlayerClassIdentifier classCardIdentifier;

	public CasinoOfferCellData( CasinoOfferData item ) {
		this.offerIndex = item.offerIndex;
		this.rewardIdentifier = (PokerHandRewardsIdentifier)((short)item.handRewardIndex);
		this.handIdentifier = DataManager.PokerHandRewardsModel.GetHandIdentifier(this.rewardIdentifier);
		this.claimed = item.isClaimed == 1;
		this.adReward = item.rewardAd;

		// #When Player Class
		if( DataManager.PokerHandRewardsModel.IsClassReward(this.rewardIdentifier) ) {
			this.classCardIdentifier = (PlayerClassIdentifier)((short)item.rewardDetailIndex);
		}
	}

	public bool Equals(CasinoOfferCellData data) {
		if( data == null ) {
			return false;
		}

		if( data.offerIndex != this.offerIndex ) {
			return false;
		}

		if( data.rewardIdentifier != this.rewardIdentifier ) {
			return false;
		}

		if( data.handIdentifier != this.handIdentifier ) {
			return false;
		}

		if( data.claimed != this.claimed ) {
			return false;
		}

		if( data.classCardIdentifier != this.classCardIdentifier ) {
			return false;
		}
		return true;
	}

}
