/*
 * Result rows plus reward type; a default instance holds a null list.
 */
using System.Collections.Generic;

public struct PayoutData
{
	public List<ResultViewDataRow> data;
	public ResultsRewardType type;
}
