/*
 * Carries one player's list of board acts, serialized for the actions sync.
 */
using System.Collections.Generic;

public class SyncActionsData
{
	public List<NewSaveableBoardAct> boardActs;

	public SyncActionsData()
	{
	}
}
