/*
 * Builds the casino grid's data set from the current offers and hands it to the grid. Offers whose
 * reward index is 0 are skipped, and the cells are ordered by poker hand identifier.
 */
using UnityEngine;
using System.Collections.Generic;

public class CasinoOffersViewHandler : SelectableGridViewHandler<CasinoOfferCell,CasinoOfferCellData> {

	public void RefreshCellData() {
		List<CasinoOfferCellData> cellData = new List<CasinoOfferCellData>(MetaGame.CasinoOffers.CasinoOffersData.Count);
		for( int i=0; i<MetaGame.CasinoOffers.CasinoOffersData.Count; i++ ) {
			CasinoOfferData offerData = MetaGame.CasinoOffers.CasinoOffersData[i];
			if( offerData.handRewardIndex == 0 ) {
				continue;
			}
			cellData.Add( new CasinoOfferCellData(offerData) );
			// Sort
			cellData.Sort((a,b) => a.handIdentifier.CompareTo(b.handIdentifier) );
		}

		SetDataSet(cellData);
	}



}
