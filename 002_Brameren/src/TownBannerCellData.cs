/*
 * Holds the banner colour and localization key that TownBannerCell.Refresh applies.
 */
using UnityEngine;

public partial class TownBannerCellData : ITownCellData
{
	public Color bannerColor;
	public string textKey;

	public TownBannerCellData(Color bannerColor, string textKey)
	{
		this.bannerColor = bannerColor;
		this.textKey = textKey;
	}
}
