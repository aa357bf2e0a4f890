/*
 * Shows the reward of a casino offer in one of three panels. When data is set while this is
 * enabled, the handler reads the reward's static record and reduces its type to cards, gear or
 * gold. It fills that panel and hides the other two. The record's value field means a card amount,
 * a gear identifier or a gold amount, depending on that type.
 */
using UnityEngine;

public class CasinoReward : MonoBehaviour {

	[SerializeField]
	private CasinoReward_ClassCards rewardsClassCards;
	[SerializeField]
	private CasinoReward_Gear rewardsGear;
	[SerializeField]
	private CasinoReward_Gold rewardsGold;

	// Data
	public readonly EventVariable<CasinoReward,CasinoOfferCellData> data;

	// Constructors
	private CasinoReward() {
		this.data = new EventVariable<CasinoReward, CasinoOfferCellData>(this,null);
	}

	// Unity Events
	private void OnEnable() {
		this.data.onValueChangeImmediate+=this.OnValueChanged_Data;
	}

	private void OnDisable() {
		this.data.onValueChangeImmediate-=this.OnValueChanged_Data;
	}

	// Events
	private void OnValueChanged_Data(CasinoReward source, CasinoOfferCellData oldValue, CasinoOfferCellData newValue) {
		if( newValue == null ) {
			return;
		}

		PokerHandRewardData rewardData = DataManager.PokerHandRewardsModel.GetReward(newValue.rewardIdentifier);

		CroppedPokerHandRewardType croppedType = rewardData.rewardType.GetCroppedType();
		// A type matching none of these cases leaves the panels as they were.
		switch( croppedType ) {
		case CroppedPokerHandRewardType.Cards: {
				// For card rewards, the rarity comes from the full reward type and the class from
				// the cell data, not from the reward record.
				CardRarityIdentifier rarityIdentifier = rewardData.rewardType.ToCardRarity();
				SetContents_Cards(newValue.classCardIdentifier,rarityIdentifier,rewardData.value);
			}
			break;
		case CroppedPokerHandRewardType.Gear: {
				// Here the same value field holds a gear identifier, cast through short.
				GearIdentifier gearIdentifier = (GearIdentifier)((short)rewardData.value);
				SetContents_Gear(gearIdentifier);
			}
			break;
		case CroppedPokerHandRewardType.Gold: {
				int goldAmount = rewardData.value;
				SetContents_Gold(goldAmount);
			}
			break;
		}
	}

	private void SetContents_Cards(PlayerClassIdentifier classType, CardRarityIdentifier rarity, int cardAmount) {
		this.rewardsClassCards.data.value = new CasinoReward_ClassCardsData(classType,rarity,cardAmount);
		this.rewardsClassCards.gameObject.SetActive(true);
		this.rewardsGear.gameObject.SetActive(false);
		this.rewardsGold.gameObject.SetActive(false);
	}

	private void SetContents_Gear(GearIdentifier gearIdentifier) {
		this.rewardsGear.data.value = gearIdentifier;
		this.rewardsGear.gameObject.SetActive(true);
		this.rewardsClassCards.gameObject.SetActive(false);
		this.rewardsGold.gameObject.SetActive(false);
	}

	private void SetContents_Gold(int goldAmount) {
		this.rewardsGold.data.value = goldAmount;
		this.rewardsGold.gameObject.SetActive(true);
		this.rewardsClassCards.gameObject.SetActive(false);
		this.rewardsGear.gameObject.SetActive(false);
	}


}
