/*
 * Scoreboard contract keyed by long player uids, covering reset, save data and placement queries
 * that return positions and lists of winner or loser ids.
 */
using System.Collections.Generic;

public interface IScoreBoard
{
    //save/load
    BaseScoreBoardSaveData GetSaveData();

    void ResetScores();

    //get
    int GetPlayerPosition(long uid);

    int[] GetAllPlayerPositions();

    List<long> GetWinningPlayers();
    List<long> GetLosingPlayers();
}
