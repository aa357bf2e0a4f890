/*
 * Shows a coloured label ribbon inside a store cell. Set switches between the ribbon and a spacing
 * object, so exactly one of the two is active, and GetBackgroundColor supplies the ribbon colour
 * from settings.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

[Serializable]
public partial class TownCellInsideBanner
{
	[SerializeField] GameObject container = null;
	[SerializeField] GameObject spacingContainer = null;
	[SerializeField] Image background = null;
	[SerializeField] Text text = null;
	[SerializeField] NicestOutline outline = null;

	//--------------------------------------------------------------------------------------------------------------

	public void Set(InsideBannerType type, Color color)
	{
		GUIUtil.SetActive(container, type != InsideBannerType.None);
		GUIUtil.SetActive(spacingContainer, type == InsideBannerType.None);
		if(type == InsideBannerType.None)
		{
			return;
		}

		// Banner types other than BestValue and MostPopular localize an empty key.
		string key = string.Empty;
		if(type == InsideBannerType.BestValue)
		{
			key = "town_bank_bestvalue_banner";
		}
		else if(type == InsideBannerType.MostPopular)
		{
			key = "town_bank_mostpopular_banner";
		}

		GUIUtil.SetTextLocalization(text, key);
		GUIUtil.SetImageColor(background, color);
		// Requires the outline component to hold at least one entry.
		outline.Outlines[0].ColorNew = color;
	}

	//--------------------------------------------------------------------------------------------------------------

	public static Color GetBackgroundColor(InsideBannerType type, bool onSale)
	{
		// The sale colour takes precedence over the banner type. When not on sale, types without a
		// setting of their own get black.
		Color color = Color.black;

		if(onSale)
		{
			DataManager.SettingsModel.TryGetValue(SettingsIdentifier.BankCellSaleBackground, out color);
			return color;
		}

		if(type == InsideBannerType.BestValue)
		{
			DataManager.SettingsModel.TryGetValue(SettingsIdentifier.BankCellBestValueBackground, out color);
		}
		else if(type == InsideBannerType.MostPopular)
		{
			DataManager.SettingsModel.TryGetValue(SettingsIdentifier.BankCellMostPopularBackground, out color);
		}

		return color;
	}
}
