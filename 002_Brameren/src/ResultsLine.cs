/*
 * One results row that shows a reward value, counting up when the value changes, and contributes
 * that value to the running total. Earnings rows add their value and multiplier rows multiply by
 * it; other categories pass the total through. Set must run before AddValue or the formatter,
 * because both read the category and the final value it stores.
 */
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

public class ResultsLine : ResultsObjectBase
{
	[SerializeField] private bool isTotalLine = false;
	[SerializeField] private GameObject goldContainer;
	[SerializeField] private GameObject xpContainer;
	[SerializeField] private GameObject fameContainer;
	[SerializeField] private Text descriptionText;
	[SerializeField] private Text valueText;

	private const float countDuration = 0.5f;
	private const char charAdded = '+';
	private const char charMinus = ' ';
	private const char charMultiplied = '×';

	private ResultsCategoryType categoryType;
	private float value = 0f;


	public void Set(ResultsRewardType rewardType, ResultsCategoryType categoryType, string descriptionKey, float fromValue, float toValue)
	{
		this.categoryType = categoryType;
		this.value = toValue;
		// Equal values skip the count animation and write the text once.
		if(fromValue == toValue)
		{
			GUIUtil.SetText(valueText, ValToString(toValue));
		}
		else
		{
			GUIUtil.PlayTextCountAnimation(valueText, fromValue, toValue, countDuration, ValToString);
		}
		GUIUtil.SetTextLocalization(descriptionText, descriptionKey);
		GUIUtil.SetActive(goldContainer, rewardType == ResultsRewardType.Gold);
		GUIUtil.SetActive(xpContainer, rewardType == ResultsRewardType.Experience);
		GUIUtil.SetActive(fameContainer, rewardType == ResultsRewardType.Fame);
	}

	private string ValToString(float curValue)
	{
		string text = null;
		// Totals never show below zero. Whole numbers and the total line use no decimals, so 12.0
		// shows as 12, while 12.5 on a normal line shows two decimals.
		if(categoryType == ResultsCategoryType.Total && curValue < 0)
			curValue = 0;
		bool shouldTruncateZero = Mathf.Approximately(Mathf.Round(curValue), curValue);
		if(shouldTruncateZero || isTotalLine)
		{
			text = curValue.ToString("N0", TSLocalization.CurrentCultureInfo);
		}
		else
		{ //Its here beacause of coins that use 0.5 incremental values for rewards.
			text = curValue.ToString("N2", TSLocalization.CurrentCultureInfo);
		}

		switch(categoryType)
		{
			case ResultsCategoryType.Earnings:
				// The sign follows the final value, not the animated one, so a positive row shows
				// '+' throughout its count.
				char eText = value >= 0 ? charAdded : charMinus;
				text = string.Format("{0}{1}", eText, text);
				break;
			case ResultsCategoryType.Multipliers:
				// Multipliers show the final value rather than the animated one. A value of 2
				// passes the test (2 × 10 mod 1 is 0) and shows ×2.0, while 1.25 gives 12.5 mod 1
				// = 0.5 and shows ×1.25.
				text = value.ToString();
				if((decimal.Parse(text) * 10 % 1 == 0))
				{
					text = string.Format("{0:0.0}", value);
				}
				text = string.Format("{0}{1}", charMultiplied, text);
				break;
		}
		return text;
	}

	public Transform GetParticleOriginTransform()
	{
		return valueText.transform;
	}

	public override float AddValue(float animatedTotalValue)
	{
		switch(categoryType)
		{
			case ResultsCategoryType.Earnings:
				return animatedTotalValue + value;
			case ResultsCategoryType.Multipliers:
				return animatedTotalValue * value;
		}
		return animatedTotalValue;
	}
}
