/*
 * Results banner that colors its images and text outline and sets its localized title from the
 * reward type. Gold, experience and fame each have a serialized color; any other type gets white
 * and the "unknown_banner" key. As a results object, it passes the running total through
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

public class ResultsBanner : ResultsObjectBase
{
	[SerializeField] private Image[] bannerColoredImages;
	[SerializeField] private Text bannerText;
	[SerializeField] private NicestOutline bannerTextOutline;
	[SerializeField] private Color goldColor = Color.white;
	[SerializeField] private Color xpColor = Color.white;
	[SerializeField] private Color fameColor = Color.white;

	public void Set(ResultsRewardType rewardType)
	{
		Color outlineColor = ResultsRewardTypeToColor(rewardType);
		for(int i = 0; i < bannerColoredImages.Length; i++)
		{
			GUIUtil.SetImageColor(bannerColoredImages[i], outlineColor);
		}
		GUIUtil.SetText(bannerText, CategoryTypeToText(rewardType));
		// The outline is optional: with no component, or an empty outline list, only the images
		// and text change.
		if(bannerTextOutline != null && bannerTextOutline.Outlines.Count > 0)
			bannerTextOutline.Outlines[0].ColorNew = outlineColor;
	}

	private Color ResultsRewardTypeToColor(ResultsRewardType type)
	{
		switch(type)
		{
			case ResultsRewardType.Gold: return goldColor;
			case ResultsRewardType.Experience: return xpColor;
			case ResultsRewardType.Fame: return fameColor;
		}
		return Color.white;
	}


	/// <summary>
	/// This overload maps category types to keys; Set calls the reward-type overload below.
	/// </summary>
	private string CategoryTypeToText(ResultsCategoryType category)
	{
		string text = "unknown_banner";
		switch(category)
		{
			case ResultsCategoryType.Earnings: text = "EARNINGS"; break;
			case ResultsCategoryType.Multipliers: text = "MULTIPLIERS"; break;
		}
		return TSLocalization.GetTranslation(text);
	}

	private string CategoryTypeToText(ResultsRewardType category)
	{
		string text = "unknown_banner";
		switch(category)
		{
			case ResultsRewardType.Gold: text = "results_gold_earnings"; break;
			case ResultsRewardType.Experience: text = "results_xp_earnings"; break;
			case ResultsRewardType.Fame: text = "results_fame_earnings"; break;
		}
		return TSLocalization.GetTranslation(text);
	}

	/// <summary>
	/// A banner adds nothing, so the total leaving it equals the total entering it.
	/// </summary>
	public override float AddValue(float animatedTotalValue)
	{
		return animatedTotalValue;
	}
}
