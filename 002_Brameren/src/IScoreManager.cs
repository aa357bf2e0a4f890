/*
 * Score-tracking contract keyed by long uids with a read-only TargetScore. It shares IScoreBoard's
 * placement and save-data queries but does not extend that interface.
 */
using System.Collections.Generic;

public interface IScoreManager
{
    int TargetScore { get; }

    //add score update
    void Score(long uid, int addScore);

    //get
    int GetScoreForPlayer(long uid);

    void ResetPlayerScores();

    //get
    int[] GetAllPositions();

    //get
    int GetPlayerPosition(long uid);

    List<long> GetWinningPlayers();

    bool IsThereAWinner();

    BaseScoreBoardSaveData GetSaveData();
}
