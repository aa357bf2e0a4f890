/*
 * Shows the gold amount a poker-card reward was converted into. Any other reward, or a poker
 * reward without conversion, hides the container and clears the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class RevealDuplicatePokerCardView : MonoBehaviour
{
    public GameObject container;
    public Text amountText;

    public void Play(SingleRewardData data)
    {
        bool activeState = false;
        string amount = string.Empty;
        SinglePokerCardRewardData pokerReward = data as SinglePokerCardRewardData;
        if (pokerReward != null && pokerReward.DidTurnIntoGold)
        {
            activeState = true;
            amount = pokerReward.turnedtoGoldAmount.ToString();
        }

		GUIUtil.SetActive(container, activeState);
        GUIUtil.SetText(amountText, amount);
    }

	public void Hide()
	{
		GUIUtil.SetActive(container, false);
	}
}
