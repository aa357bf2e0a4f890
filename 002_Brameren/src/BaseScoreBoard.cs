/*
 * Holds one round-score record per player UID and ranks players by their totals. GiveScoreToPlayer
 * appends an entry and grows that player's running total, and every query reads totals through
 * GetTotalScore, which returns a fresh entry. Subclasses supply what a record and an empty entry
 * are, and ResetScores gives each existing UID a new empty record.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseScoreBoard<T, Y> : IScoreBoard where T : BasePlayerRoundScore<Y> where Y : BaseScoreEntry
{
    public int targetScore;

    public Dictionary<long, T> scores;

    public BaseScoreBoard(int targetScore, long[] playerUIDs)
    {
        this.targetScore = targetScore;

        scores = new Dictionary<long, T>();

        foreach (var uid in playerUIDs)
        {
            // Duplicate UIDs in playerUIDs make Dictionary.Add throw, so each player must appear
            // only once.
            scores.Add(uid, CreateScoreEntry());
        }
    }

    public void ResetScores()
    {
        var uids = scores.Keys.ToArray();
        foreach(var uid in uids)
        {
            scores[uid] = CreateScoreEntry();
        }
    }

    protected abstract T CreateScoreEntry();
    protected abstract Y CreateEmptyScoreElement();

    public Y GetTotalScore(long uid)
    {
        // The stored total is added into a new empty entry, so changing the result leaves the
        // board untouched; an unknown uid throws KeyNotFoundException at the lookup.
        var totalScore = CreateEmptyScoreElement();
        var playerRoundScore = scores[uid];
        {
            totalScore.AddToScore(playerRoundScore.totalScore);
        }
        return totalScore;
    }

    private T FindPlayerScore(long uid)
    {
        return scores[uid];
    }

    public List<Y> GetPlayerScoreEntries(long uid)
    {
        var playerRoundScore = scores[uid];
        if (playerRoundScore == null)
        {
            return new List<Y>();
        }

        return playerRoundScore.scoreEntries;
    }

    public void GiveScoreToPlayer(long uid, Y addScore)
    {
        FindPlayerScore(uid).AddScoreElement(addScore);
    }

	public int GetPlayerPosition(long uid)
    {
        Y totalScoreForPlayer = GetTotalScore(uid);
        // Position is 1 plus the number of other players whose total compares strictly higher, so
        // ties share a place: totals 10, 7, 7 give positions 1, 2, 2, since for either 7 only the
        // 10 counts.
        int position = 1;

        foreach (var scoreEntry in scores.Keys)
        {
            if (scoreEntry == uid)
            {
                continue;
            }

            var thisTotalScore = GetTotalScore(scoreEntry);

            if (thisTotalScore.CompareTo(totalScoreForPlayer) > 0)
            {
                ++position;
            }
        }

        return position;
    }

    public int[] GetAllPlayerPositions()
    {
        // Slot i holds the position of the i-th key in scores.Keys, and each position recomputes
        // every player's total.
        int[] results = new int[scores.Count];

        int index = 0;
        foreach (var scoreEntry in scores.Keys)
        {
            results[index++] = GetPlayerPosition(scoreEntry);
        }

        return results;
    }

    public List<long> GetWinningPlayers()
    {
        List<long> result = new List<long>();

        // Only totals whose scoreValue reaches targetScore compete, and ties at the top all win.
        // Visiting A=6, B=8, C=8, D=3 with target 5: A is added, B beats it and clears the list, C
        // ties and joins, D is skipped, giving [B, C]. If nobody reaches the target the list is
        // empty.
        Y highestKillsOnScore = default(Y);

        foreach (var scoreEntry in scores.Keys)
        {
            var totalScore = GetTotalScore(scoreEntry);
            if (totalScore.scoreValue < targetScore)
            {
                continue;
            }

            if (highestKillsOnScore == null)
            {
                // First element! Add it by default
                result.Add(scoreEntry);
                highestKillsOnScore = totalScore;
                continue;
            }

            int compareToKillsResult = totalScore.CompareTo(highestKillsOnScore);

            if (compareToKillsResult > 0)
            {
                result.Clear();
                highestKillsOnScore = totalScore;
            }

            if (compareToKillsResult >= 0)
            {
                result.Add(scoreEntry);
            }
        }

        return result;
    }

    public List<long> GetLosingPlayers()
    {
        // Every player not returned by GetWinningPlayers, so while there is no winner all players
        // are listed.
        List<long> winning = GetWinningPlayers();
        List<long> losing = new List<long>();
        foreach (var scoreEntry in scores.Keys)
        {
            if (!winning.Contains(scoreEntry))
            {
                losing.Add(scoreEntry);
            }
        }

        return losing;
    }

    public abstract BaseScoreBoardSaveData GetSaveData();
}
