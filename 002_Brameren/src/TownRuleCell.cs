/*
 * Draws one match rule in the rules grid: a localized title plus either an icon for a yes/no value
 * or a number for an integer value. OnPressToolTip shows the rule's description anchored at
 * tooltipAnchor.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class TownRuleCell : SelectableViewCell<VisualRuleInstanceData>
{
	// Layout
	[SerializeField] RectTransform tooltipAnchor = null;

	[SerializeField] RawImage ruleValueIcon = null;
	[SerializeField] Image ruleValueIconCross = null;
	[SerializeField] Text ruleValueText = null;
	[SerializeField] Text ruleNameText = null;

	//--------------------------------------------------------------------------------------------------------------

	public override void Refresh()
	{
		base.Refresh();

		string titleKey = DataManager.VisualRuleModel.GetTitle(data.visualRuleId);
		GUIUtil.SetTextLocalization(ruleNameText, titleKey);

		bool hasBool = data.boolValue.HasValue;
		bool hasInt = data.intValue.HasValue;
		GUIUtil.SetActive(ruleValueIcon, hasBool);
		// The cross overlays the icon for a false value. True shows the icon alone, false shows
		// icon and cross, and null shows neither; the && keeps Value from being read when no bool
		// is set.
		GUIUtil.SetActive(ruleValueIconCross, hasBool && !data.boolValue.Value);
		GUIUtil.SetActive(ruleValueText, hasInt);

		if(hasBool)
		{
			string iconFileName = DataManager.VisualRuleModel.GetIconFileName(data.visualRuleId);
			// A null or empty icon file name clears the texture instead of loading from the
			// 128-size town rule icons.
			if(!string.IsNullOrEmpty(iconFileName))
			{
				Texture2D texture = IconBundle.LoadIconTexture(IconFolderTypes.TownRules, IconSizeTypes.X128, iconFileName);
				ruleValueIcon.texture = texture;
			}
			else
			{
				ruleValueIcon.texture = null;
			}
		}
		if(hasInt)
		{
			GUIUtil.SetText(ruleValueText, data.intValue.Value.ToString());
		}
	}

	public void OnPressToolTip()
	{
		string description = DataManager.VisualRuleModel.GetTooltip(data.visualRuleId);
		UITooltip.Show(tooltipAnchor, null, description);
	}
}
