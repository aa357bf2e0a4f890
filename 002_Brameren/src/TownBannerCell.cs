/*
 * Draws a title row in the town scroller. Refresh localizes the data's text key and tints both the
 * banner image and the text's first outline with the data's colour; SetData must run first,
 * because Refresh reads data.
 */
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;
using EnhancedUI.EnhancedScroller;
using EnhancedUI;

public partial class TownBannerCell : EnhancedScrollerCellView
{
	[SerializeField] Image banner = null;
	[SerializeField] Text text = null;
	[SerializeField] FENRIREX.NicestOutline	textOutline = null;

	TownBannerCellData data;

	//--------------------------------------------------------------------------------------------------------------

	public void SetData(TownBannerCellData data)
	{
		this.data = data;
		Refresh();
	}
	public void Refresh()
	{
		RefreshCellView();

		GUIUtil.SetTextLocalization(text, data.textKey);
		GUIUtil.SetImageColor(banner, data.bannerColor);

		// The outline is optional and may hold no entries; either case skips the outline tint.
		if(textOutline != null && (textOutline.Outlines.Count > 0))
		{
			textOutline.Outlines[0].ColorNew = data.bannerColor;
		}
	}
}
