/*
 * Displays a class card reward as a class cell, a card-progress widget, and the class and rarity
 * names. On a new non-null value it fetches the rarity colour. It builds cell data that marks the
 * class as available and unlocked, with the reward amount and the rarity colour as background. It
 * refreshes the cell and tints the rarity text with the same colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class CasinoReward_ClassCards : MonoBehaviour {

	[SerializeField]
	private ClassCardProgress classCardProgress;
    [SerializeField]
    private ClassGridViewCell classCell;
    [SerializeField]
    private Text rarityText;
    [SerializeField]
    private Text classTypeText;

	// Data
	public readonly EventVariable<CasinoReward_ClassCards,CasinoReward_ClassCardsData> data;

	// Constructors
	private CasinoReward_ClassCards() {
		this.data = new EventVariable<CasinoReward_ClassCards, CasinoReward_ClassCardsData>(this,null);
	}

	// Unity Events
	private void OnEnable() {
		this.data.onValueChangeImmediate+=this.OnValueChanged_Data;
	}

	private void OnDisable() {
		this.data.onValueChangeImmediate-=this.OnValueChanged_Data;
	}

	// Events
	private void OnValueChanged_Data(CasinoReward_ClassCards source, CasinoReward_ClassCardsData oldValue, CasinoReward_ClassCardsData newValue) {
		if( newValue == null ) {
			return;
		}
        // Setup 
		Color color = DataManager.CardRarityModel.GetRarityColor(newValue.rarityIdentifier);
		// The cell's data is replaced with a new object rather than edited, and the Refresh call
		// below applies it.
		this.classCell.data = new ClassGridViewData(true) {
			classIdentifier = newValue.classIdentifier,
			isAvailable = true,
			isUnlocked = true,
			showLevelProgress =false,
			showingOutsideClasses = true,
			backgroundColor = color,
			amount = newValue.cardAmount
		};
		this.classCell.Refresh();
        this.classCardProgress.data.value = new ClassCardProgressData(newValue.classIdentifier,newValue.rarityIdentifier);
        this.classTypeText.SetTextLocalization(DataManager.PlayerClassModel.GetClassName(newValue.classIdentifier));
        this.rarityText.SetTextLocalization(DataManager.CardRarityModel.GetRarityName(newValue.rarityIdentifier));
        this.rarityText.SetTextColor(color);
    }

}
