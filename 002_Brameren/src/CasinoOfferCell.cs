/*
 * A grid cell for one casino offer that picks which child panel to show. Refresh copies the cell's
 * data into an event variable. While the cell is enabled, the change handler compares the player's
 * level with the rank of the offer's poker hand. It then either shows the locked panel, or passes
 * the data to a claim panel and the reward panel.
 */
using UnityEngine;

public class CasinoOfferCell : SelectableViewCell<CasinoOfferCellData> {

	[SerializeField]
	private CasinoReward_Locked lockedContainer;
	[SerializeField]
	private CasinoPokerCardClaimRequirement pokerCardClaim;
	[SerializeField]
	private CasinoWatchAdClaimRequirement watchAdClaim;
	[SerializeField]
	private CasinoReward casinoReward;

	// Data
	public readonly EventVariable<CasinoOfferCell,CasinoOfferCellData> cellData;

	// Constructors
	private CasinoOfferCell() {
		// Created in the constructor, so it exists before OnEnable subscribes to it.
		this.cellData = new EventVariable<CasinoOfferCell,CasinoOfferCellData>(this,null);
	}

	// Setup
	public override void Refresh () {
		this.cellData.value = this.data;
	}
	
	// Unity Events
	private void OnEnable() {
		this.cellData.onValueChangeImmediate+=this.OnValueChanged_CellData;
	}

	public override void OnDisable() {
		base.OnDisable();

		this.cellData.onValueChangeImmediate-=this.OnValueChanged_CellData;
	}

	// Events
	private void OnValueChanged_CellData(CasinoOfferCell source, CasinoOfferCellData oldValue, CasinoOfferCellData newValue) {
		if( newValue == null ) {
			return;
		}

		// #Set States
		int currentMedalIdentifier = SingleSceneSingleton<PlayerProfile>.Instance.Level.value;
		int requiredMedalIdentifierValue = DataManager.PokerHandsModel.GetRank(newValue.handIdentifier);

		// Below the required rank, only the locked panel shows. At or above it, adReward chooses
		// between the watch-ad and poker-card claim panels, and the reward panel is shown either
		// way.
		if( currentMedalIdentifier < requiredMedalIdentifierValue ) {
			this.lockedContainer.data.value = newValue.handIdentifier;
			this.lockedContainer.gameObject.SetActive(true);

			this.pokerCardClaim.gameObject.SetActive(false);
			this.watchAdClaim.gameObject.SetActive(false);
			this.casinoReward.gameObject.SetActive(false);
		} else {
			this.lockedContainer.gameObject.SetActive(false);
			if(newValue.adReward){
				pokerCardClaim.gameObject.SetActive(false);
				watchAdClaim.data.value = newValue;
				watchAdClaim.gameObject.SetActive(true);
			} else {
				watchAdClaim.gameObject.SetActive(false);
				pokerCardClaim.data.value = newValue;
				pokerCardClaim.gameObject.SetActive(true);
			}
			casinoReward.data.value = newValue;
			casinoReward.gameObject.SetActive(true);
		}
	}
	
}
