using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the class being looked at: its card, with the player's rarity and card progress, and its
/// name.
/// </summary>
public class CurrentClassSelection : MonoBehaviour
{
	[SerializeField] private ClassGridViewCell classCell;
	[SerializeField] private Text classNameText;

	private PlayerClassIdentifier classIdentifier = PlayerClassIdentifier.None;

	public void SetDataAndRefresh(PlayerClassIdentifier classIdentifier)
	{
		this.classIdentifier = classIdentifier;
		Refresh();
	}

	/// <summary>
	/// Redraws from the player's current cards; does nothing before a class is set.
	/// </summary>
	public void Refresh()
	{
		if (classIdentifier == PlayerClassIdentifier.None)
		{
			return;
		}
		PlayerCardsData cardsData = MetaGame.CharacterCards.GetCardData(classIdentifier);
		// Built as an outside-class cell, so it takes no presses and never shows as selected.
		classCell.data = new ClassGridViewData(true)
		{
			classIdentifier = classIdentifier,
			isAvailable = cardsData != null && cardsData.isAvailable,
			isUnlocked = cardsData != null && cardsData.isUnlocked,
			backgroundColor = MetaGame.CharacterCards.GetCurrentRarityColor(classIdentifier),
		};
		classCell.Refresh();
		GUIUtil.SetTextLocalization(classNameText, DataManager.PlayerClassModel.GetClassName(classIdentifier));
	}
}
