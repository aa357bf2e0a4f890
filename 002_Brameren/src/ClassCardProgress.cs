using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how many cards of its rarity a class holds against the number needed to promote it,
/// as "owned/required" and a bar in the rarity colour, green once the class can be promoted.
/// </summary>
public class ClassCardProgress : MonoBehaviour
{
	[SerializeField]
	private Image progressBar;
	[SerializeField]
	private Text progressText;

	// Data
	public readonly EventVariable<ClassCardProgress, ClassCardProgressData> data;

	// Constructors
	private ClassCardProgress()
	{
		this.data = new EventVariable<ClassCardProgress, ClassCardProgressData>(this, null);
	}

	// Unity Events
	private void OnEnable()
	{
		this.data.onValueChangeImmediate += this.OnValueChanged_Data;
	}

	private void OnDisable()
	{
		this.data.onValueChangeImmediate -= this.OnValueChanged_Data;
	}

	// Events
	private void OnValueChanged_Data(ClassCardProgress source, ClassCardProgressData oldValue, ClassCardProgressData newValue)
	{
		if (newValue == null)
		{
			return;
		}
		// A class whose cards have not been synced yet shows 0 cards.
		PlayerCardsData cardsData = MetaGame.CharacterCards != null ? MetaGame.CharacterCards.GetCardData(newValue.classIdentifier) : null;
		int owned = cardsData != null ? cardsData.GetCardsAvailableForRarity(newValue.rarityIdentifier) : 0;
		int required = DataManager.CardRarityModel.GetCardsRequiredForPromote(newValue.rarityIdentifier);

		GUIUtil.SetText(progressText, string.Format("{0}/{1}", owned, required));
		bool canPromote = owned >= required;
		GUIUtil.SetImageFillAmount(progressBar, required > 0 ? Mathf.Clamp01((float)owned / required) : 1f);

		Color color;
		if (!canPromote || !DataManager.SettingsModel.TryGetValue(SettingsIdentifier.ProgressGreenColor, out color))
		{
			color = DataManager.CardRarityModel.GetRarityColor(newValue.rarityIdentifier);
		}
		GUIUtil.SetImageColor(progressBar, color);
	}
}
