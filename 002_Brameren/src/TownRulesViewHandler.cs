/*
 * Fills the rules grid for a match rules id. Repeating the last id only refreshes the existing
 * cells; a new id regenerates the visual rule list and replaces the data set before the id is
 * remembered.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class TownRulesViewHandler : SelectableGridViewHandler<TownRuleCell, VisualRuleInstanceData>
{
	MatchRulesIdentifier currentMatchRulesIdentifier;

	//--------------------------------------------------------------------------------------------------------------

	public void UpdateData(MatchRulesIdentifier matchRulesIdentifier)
	{
		if(currentMatchRulesIdentifier == matchRulesIdentifier)
		{
			Refresh();
			return;
		}

		List<VisualRuleInstanceData> visualRulesForMatch = DataManager.VisualRuleModel.GenerateVisualRulesForMatch(matchRulesIdentifier);
		SetDataSet(visualRulesForMatch);

		currentMatchRulesIdentifier = matchRulesIdentifier;
	}
}
