/*
 * Groups the objects of one price button. Set hides the button when state is false; otherwise it
 * shows the currency icons, the price and the struck-through old price.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public partial class TownCellBuyButton
{
	public GameObject container;
	public Image[] currencyImages;
	public Text textMain;
	public Text textStrikeThrough;

	//--------------------------------------------------------------------------------------------------------------

	public void Set(bool state, BPCurrencyType currencyType, string priceString, string oldPriceString)
	{
		GUIUtil.SetActive(container, state);
		if(!state)
		{
			return;
		}

		bool hasCurrency = (currencyType != BPCurrencyType.None);
		// Every currency image gets the same outline sprite; with currency None the images are
		// hidden but are still assigned.
		foreach(Image image in currencyImages)
		{
			GUIUtil.SetActive(image, hasCurrency);
			Sprite sprite = CurrencyIcons.GetOutlineSprite(currencyType, CurrencyIcon.Size.x80);
			GUIUtil.SetImageSprite(image, sprite);
		}

		GUIUtil.SetText(textMain, priceString);
		GUIUtil.SetText(textStrikeThrough, oldPriceString);
	}
}
