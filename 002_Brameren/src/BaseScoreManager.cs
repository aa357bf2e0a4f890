/*
 * Exposes a score board through the IScoreManager interface, forwarding each query to the
 * protected board that subclasses create and fill through Score. Only IsThereAWinner adds logic of
 * its own.
 */
using LinqExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class BaseScoreManager<T1, T2, T3> : IScoreManager
    where T1 : BaseScoreBoard<T2, T3>
    where T2 : BasePlayerRoundScore<T3>
    where T3 : BaseScoreEntry
{
    protected T1 scoreBoard;

    public int TargetScore
    {
        get
        {
            return scoreBoard.targetScore;
        }
    }

    public abstract void Score(long uid, int addScore);

    public int GetScoreForPlayer(long uid)
    {
        var score = scoreBoard.GetTotalScore(uid);
        return score.scoreValue;
    }

    public void ResetPlayerScores()
    {
        scoreBoard.ResetScores();
    }

    public int[] GetAllPositions()
    {
        return scoreBoard.GetAllPlayerPositions();
    }

    public int GetPlayerPosition(long uid)
    {
        return scoreBoard.GetPlayerPosition(uid);
    }

    public List<BaseScoreEntry> GetPlayerScoreEntries(long uid)
    {
        var scoreEntries = scoreBoard.GetPlayerScoreEntries(uid);

        // The entries are copied into a new List<BaseScoreEntry> because a List<T3> cannot be
        // handed out as that type; the entry objects themselves are shared.
        var baseScoreEntries = new List<BaseScoreEntry>(scoreEntries.Count);
        foreach (var entry in scoreEntries)
        {
            baseScoreEntries.Add(entry);
        }

        return baseScoreEntries;
    }

    public List<long> GetWinningPlayers()
    {
        return scoreBoard.GetWinningPlayers();
    }

    public bool IsThereAWinner()
    {
        var winningPlayers = scoreBoard.GetWinningPlayers();

        if (winningPlayers.Count > 0)
        {
            return true;
        }

        // With nobody at the target score, this still returns true when at most one player in
        // PlayersData has a selected class whose dead flag is false.
        var noWinners = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData
            .CountSafe(i => i.selectedClasses.AnySafe(j => !j.dead)) <= 1;

        return noWinners;
    }

    public BaseScoreBoardSaveData GetSaveData()
    {
        return scoreBoard.GetSaveData();
    }
}
