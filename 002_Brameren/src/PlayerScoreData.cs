/*
 * Holds one player's score history as a list of per-round increments, not as a running total.
 * Totals are rebuilt on demand by summing the entries up to a round. EndScore always reads the
 * board's current round, so it changes as rounds advance.
 */
using System;
using System.Collections.Generic;
using LinqExtensions;

[Serializable]
public class PlayerScoreData
{
    [Serializable]
    public class ScoreEntry
    {
        public int roundNumber;
        public int increment;

        public ScoreEntry(int roundNumber, int increment)
        {
            this.roundNumber = roundNumber;
            this.increment = increment;
        }

        public ScoreEntry(ScoreEntry scoreEntry)
        {
            roundNumber = scoreEntry.roundNumber;
            increment = scoreEntry.increment;
        }
    }

    public MultiplayerPlayerData player;
    public List<ScoreEntry> scores = new List<ScoreEntry>();
    public int EndScore => GetScoreForRound(SingleSceneSingleton<BoardManager>.Instance.CurrentRound);

    public PlayerScoreData(MultiplayerPlayerData player)
    {
        this.player = player;
    }

    public PlayerScoreData(PlayerScoreData playerScoreData)
    {
        this.player = new MultiplayerPlayerData(playerScoreData.player);
        this.scores = new List<ScoreEntry>(playerScoreData.scores);
    }

    public void Increment(int roundNumber, int increment)
    {
        scores.Add(new ScoreEntry(roundNumber, increment));
    }

    /// <summary>
    /// Sums increments in list order and stops at the first entry past the given round, so entries
    /// are expected in ascending round order. The running total is clamped at zero after each step:
    /// increments +3, -5, +2 give 3, then 0, then 2.
    /// </summary>
    public int GetScoreForRound(int round)
    {
        if (scores == null)
        {
            scores = new List<ScoreEntry>();
        }

        int endScore = 0;

        for (int i = 0; i < scores.Count; i++)
        {
            if (scores[i].roundNumber > round) break;

            endScore += scores[i].increment;

            if (endScore < 0)
            {
                endScore = 0;
            }
        }

        return endScore;
    }

    public List<ScoreEntry> GetScoreEntriesForRound(int round)
    {
        return scores.WhereSafe(s => s.roundNumber == round).ToListSafe();
    }

    public void Reset()
    {
        scores.Clear();
    }
}
