/*
 * Shows a revealed reward's localized name and rarity text, tinting the rarity text for class-card
 * rewards. Show plays one in/out effect group, Hide plays it with false, and Reset stops it and
 * rewinds it to the start.
 */
using UnityEngine;
using UnityEngine.UI;

public class RevealCardInfo : MonoBehaviour
{
	public FENRIREX.TSEffectsGroup inOutEffect;
	public Text nameText;
	public Text rarityText;

	public void Show()
	{
		inOutEffect.Play();
	}

	public void Hide()
	{
		inOutEffect.Play(false);
	}

	public void Reset()
	{
		inOutEffect.ForceStopManual();
		inOutEffect.ResetToStart();
	}

	public void SetData(SingleRewardData data)
	{
		string nameDisplayText = data.GetNameText();
		string rarityText = data.GetRarityText();
		
		GUIUtil.SetTextLocalization(nameText, nameDisplayText);
		GUIUtil.SetTextLocalization(this.rarityText, rarityText);
		
		// Non-card rewards skip the tint, so the rarity text keeps whatever color it had before.
		SingleClassCardRewardData cardReward = data as SingleClassCardRewardData;
		if (cardReward != null)
		{
			Color color = DataManager.CardRarityModel.GetRarityColor(cardReward.CardRarity);
			GUIUtil.SetTextColor(this.rarityText, color);
		}
	}
}
