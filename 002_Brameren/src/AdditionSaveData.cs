/*
 * Abstract serializable base for an addition's saved state, restored through LoadSaveData.
 */
using System;

[Serializable]
public abstract class AdditionSaveData
{
	protected AdditionSaveData(BoardObjectAddition addition)
	{
	}

	public abstract void LoadSaveData(MapData mapData, BoardObject boardObject);
}
