/*
 * Animates a card fusion for a class-card reward. SetData records the lowest rarity with the
 * number of its cards lost, and the highest rarity with the number of its cards gained. Play
 * colors both counts by rarity, then over one second of unscaled time counts the left one down to
 * zero and the right one up from zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RevealFuseCardsView : MonoBehaviour
{
	public GameObject container;
	public Text amountLeftText;
	public Text amountRightText;

	private bool state;
	private CardRarityIdentifier fromRarity;
	private CardRarityIdentifier toRarity;
	private int fromAmount;
	private int toAmount;

	public void SetData(SingleClassCardRewardData classRewardData)
	{
		// The view is shown only when a non-null reward had a fusion and both rarities are set. In
		// other cases the earlier rarities and amounts stay in place.
		this.state = classRewardData != null && classRewardData.DidFusionOccur;
		if (!this.state)
		{
			return;
		}
		
		SingleClassCardRewardData.FuseResults fuseResults = classRewardData.fuseResults;
		fromRarity = fuseResults.GetLowestRarity();
		toRarity = fuseResults.GetHighestRarity();
		fromAmount = fuseResults.GetCardsLostOfRarity( fromRarity );
		toAmount = fuseResults.GetCardsGainedOfRarity( toRarity );

		if (this.state)
		{
			if (fromRarity == CardRarityIdentifier.None || toRarity == CardRarityIdentifier.None)
			{
				this.state = false;
			}
		}
	}

	public IEnumerator Play()
	{
		// activate/deactivate first
		GUIUtil.SetActive(container, this.state);
		// Container visibility is set here in Play, not in SetData.
		if (!this.state)
		{
			yield break;
		}		
		
		// setup colors
		Color fromRarityColor = DataManager.CardRarityModel.GetRarityColor(fromRarity);
		Color toRarityColor = DataManager.CardRarityModel.GetRarityColor(toRarity);
		GUIUtil.SetTextColor(amountLeftText, fromRarityColor);
		GUIUtil.SetTextColor(amountRightText, toRarityColor);
		
		// get fuse amounts
		SetAmountTexts(fromAmount, 0);
		
		// animate them
		float duration = 1;
		float startTime = Time.unscaledTime;
		float endTime = startTime + duration;
		while (Time.unscaledTime < endTime)
		{
			float progress = (Time.unscaledTime - startTime) / duration;
			// For example, with 100 cards lost and 4 gained, the texts read 50 and 2 half a second
			// in.
			float fromAmountProgress = Mathf.Lerp(fromAmount, 0, progress);
			float toAmountProgress = Mathf.Lerp(0, toAmount, progress);
			int curFromAmount = Mathf.RoundToInt(fromAmountProgress);
			int curToAmount = Mathf.RoundToInt(toAmountProgress);
			SetAmountTexts(curFromAmount, curToAmount);
			yield return null;
		}
		
		// in case we didnt get to set our number to the destination number
		SetAmountTexts(0, toAmount);
	}

	private void SetAmountTexts(int leftValue, int rightValue)
	{
		GUIUtil.SetText(amountLeftText, leftValue.ToString());
		GUIUtil.SetText(amountRightText, rightValue.ToString());
	}

	public void Hide()
	{
		GUIUtil.SetActive(container, false);
	}

	public int GetExtraToAmount()
	{
		return 0;
	}
}
