/*
 * Animates a rarity-colored progress bar with a "current/required" label for a class's cards.
 * SetData shows or hides the container and, when shown, stores the rarity and the start and end
 * counts. Play counts from start to end over one second of unscaled time. UpdateProgress switches
 * the bar to the ProgressGreenColor setting once the requirement is met.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RevealCurrentCardProgressView : MonoBehaviour
{
	[SerializeField]
	private GameObject container;
	[SerializeField]
	private Text currentRarityText;
	[SerializeField]
	private Image progressBar;
	[SerializeField]
	private Text progressText;
	
	private bool state;
	private CardRarityIdentifier activeRarity;
	private int fromCardAmount;
	private int toCardAmount;

	public void SetData(bool state, CardRarityIdentifier activeRarity, int fromCardAmount, int toCardAmount)
	{
		this.state = state;
		GUIUtil.SetActive(container, state);
		// When hidden, the stored rarity and counts are left unchanged, and Play returns at once.
		if (!state)
		{
			return;
		}
		
		this.activeRarity = activeRarity;
		this.fromCardAmount = fromCardAmount;
		this.toCardAmount = toCardAmount;

		GUIUtil.SetTextLocalization(currentRarityText, DataManager.CardRarityModel.GetRarityName(this.activeRarity));
		
		Color rarityColor = DataManager.CardRarityModel.GetRarityColor(this.activeRarity);
		GUIUtil.SetTextColor(currentRarityText, rarityColor);
		GUIUtil.SetImageColor(progressBar, rarityColor);
	}

	public IEnumerator Play()
	{
		if (!state)
		{
			yield break;
		}
		
		int cardsToPromote = DataManager.CardRarityModel.GetCardsRequiredForPromote(activeRarity);
		UpdateProgress(fromCardAmount, cardsToPromote);

		float duration = 1;
		float startTime = Time.unscaledTime;
		float endTime = startTime + duration;
		while (Time.unscaledTime < endTime)
		{
			float progress = (Time.unscaledTime - startTime) / duration;
			// Mathf.Lerp clamps progress to 0..1. For example, counting from 3 to 5, half a second
			// in gives 4.
			float amountClamped = Mathf.Lerp(fromCardAmount, toCardAmount, progress);
			int curAmount = Mathf.RoundToInt(amountClamped);
			UpdateProgress(curAmount, cardsToPromote);
			yield return null;
		}
		
		// The last frame usually stops before progress reaches 1, so the exact end count is set
		// after the loop.
		UpdateProgress(toCardAmount, cardsToPromote);
		
		yield break;
	}

	private void UpdateProgress(int currentAmount, int toPromoteAmount)
	{
		GUIUtil.SetText(progressText, string.Format("{0}/{1}", currentAmount, toPromoteAmount));
		
		// For example, 7 of 10 shows "7/10", fills 0.7 and keeps the rarity color; 10 of 10
		// reaches 1.0 and turns green.
		float progress = (float)currentAmount/(float)toPromoteAmount;
		GUIUtil.SetImageFillAmount(progressBar, progress);
		
		// check if we should color this green
		Color color;
		
		// check if we are ready to promote
		if (progress >= 1.0f )
		{
			DataManager.SettingsModel.TryGetValue(SettingsIdentifier.ProgressGreenColor, out color);
		}
		else
		{
			color = DataManager.CardRarityModel.GetRarityColor(activeRarity);
		}
		
		GUIUtil.SetImageColor(progressBar, color);
	}

	public void Hide()
	{
		GUIUtil.SetActive(container, false);
	}
}
