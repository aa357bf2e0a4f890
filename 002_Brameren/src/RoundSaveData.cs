/*
 * Keeps one TurnSaveData per stored turn, indexed by turn number. StoreActions first trims any
 * later turns, then attaches the actions to the last remaining entry.
 */
using System.Collections.Generic;
using System;

[System.Serializable]
public class RoundSaveData
{
	public List<TurnSaveData> turnSaveDatas;

	public RoundSaveData()
	{
		this.turnSaveDatas = new List<TurnSaveData>();
	}

	public void TrimToTurn(int turn)
	{
		// Keeps entries 0 through turn. For example, turn 2 with five entries removes indices 3
		// and 4, leaving three.
		int min = turn + 1;
		if (turnSaveDatas.Count > min)
		{
			turnSaveDatas.RemoveRange(min, turnSaveDatas.Count - min);
		}
	}

	public void StoreGameSaveData(GameSaveData gameSaveData)
	{
		turnSaveDatas.Add(new TurnSaveData(gameSaveData));
	}

	public void StoreActions(int turn, List<string> boardActSaveDatas)
	{
		TrimToTurn(turn);
		turnSaveDatas[turnSaveDatas.Count - 1].StoreActions(boardActSaveDatas);
	}
}
