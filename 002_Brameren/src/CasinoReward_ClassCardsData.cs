/// <summary>
/// Holds the class, rarity and card amount of a class card reward; CasinoReward creates one on each
/// update and passes it to the panel.
/// </summary>
public class CasinoReward_ClassCardsData {

	public PlayerClassIdentifier classIdentifier;
	public CardRarityIdentifier rarityIdentifier;
	public int cardAmount;

	public CasinoReward_ClassCardsData(PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarityIdentifier, int cardAmount) {
		this.classIdentifier = classIdentifier;
		this.rarityIdentifier = rarityIdentifier;
		this.cardAmount = cardAmount;
	}
}
