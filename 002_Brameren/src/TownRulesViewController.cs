/*
 * A popup that shows the rules of one match rules id under a localized tier title. SetData only
 * stores the title key and the id, and ViewWillAppear applies them, so SetData has to be called
 * before the popup appears. Going back hides any open tooltip first.
 */
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

public partial class TownRulesViewController : PopupMenuViewController
{
	[SerializeField] TownRulesViewHandler townRulesViewHandler;
	[SerializeField] Text townTierNameText;

	string bannerName;
	MatchRulesIdentifier matchRulesIdentifier;

	//--------------------------------------------------------------------------------------------------------------

	public void SetData(string bannerName, MatchRulesIdentifier matchRulesIdentifier)
	{
		this.bannerName = bannerName;
		this.matchRulesIdentifier = matchRulesIdentifier;
	}

	//--------------------------------------------------------------------------------------------------------------

	public override void ViewWillAppear(bool animated)
	{
		GUIUtil.SetTextLocalization(townTierNameText, bannerName);
		townRulesViewHandler.UpdateData(matchRulesIdentifier);
	}

	//--------------------------------------------------------------------------------------------------------------

	public override bool BackSub()
	{
		UITooltip.Hide();
		return true;
	}
}
