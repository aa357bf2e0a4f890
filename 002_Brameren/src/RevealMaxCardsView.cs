/*
 * Shows how many cards were turned into spurs. The text is always set, but the container appears
 * only when the amount is positive.
 */
using UnityEngine;
using UnityEngine.UI;

public class RevealMaxCardsView : MonoBehaviour
{
	public GameObject container;
	public Text amountText;

	private int cardsToSpurs;

	public void SetData(int cardsToSpurs)
	{
		this.cardsToSpurs = cardsToSpurs;
	}

	public void Play()
	{
		bool activeState = cardsToSpurs > 0;
		string amount = cardsToSpurs.ToString();

		GUIUtil.SetActive(container, activeState);
		GUIUtil.SetText(amountText, amount);
	}

	public void Hide()
	{
		GUIUtil.SetActive(container, false);
	}
}
