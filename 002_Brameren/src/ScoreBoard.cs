/*
 * Keeps the target score and every player's score record, and answers ranking questions from their
 * end scores. The copy constructor builds a new PlayerScoreData for each player, so the copied
 * board does not hold the original records.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class ScoreBoard
{
    public int targetScore;
    public List<PlayerScoreData> scores;

    public ScoreBoard(int targetScore)
    {
        this.targetScore = targetScore;
        scores = new List<PlayerScoreData>();
    }

    public ScoreBoard(ScoreBoard scoreBoard)
    {
        targetScore = scoreBoard.targetScore;
        scores = new List<PlayerScoreData>();

        foreach (PlayerScoreData playerScoreData in scoreBoard.scores)
        {
            scores.Add(new PlayerScoreData(playerScoreData));
        }
    }

    public void ResetScores()
    {
        foreach (var score in scores)
        {
            score.Reset();
        }
    }

    /// <summary>
    /// An unknown UID scores 0 rather than failing.
    /// </summary>
    public int GetScoreForPlayer(string uid)
    {
        var score = scores.Find(s => s.player.uid == uid);

        if (score != null)
        {
            return score.EndScore;
        }

        return 0;
    }

    /// <summary>
    /// An increment for an unknown UID is dropped without notice.
    /// </summary>
    public void IncrementScoreForPlayer(string uid, int roundNumber, int scoreIncrement)
    {
        var score = scores.Find(s => s.player.uid == uid);
        if (score != null)
        {
            score.Increment(roundNumber, scoreIncrement);
        }
    }

    /// <summary>
    /// Rank is one plus the number of players with a strictly higher end score, so tied players
    /// share a place: scores 5, 5, 3 give positions 1, 1, 3. The UID is expected to be on the
    /// board.
    /// </summary>
    public int GetPlayerScorePosition(string uid)
    {
        var score = scores.Find(s => s.player.uid == uid);

        int position = 1;

        foreach (var other in scores)
        {
            if (other.EndScore > score.EndScore)
            {
                position++;
            }
        }

        return position;
    }

    /// <summary>
    /// Nobody qualifies until someone reaches the target. After that, the list holds everyone tied
    /// at the highest score seen so far. With target 10 and scores 8, 12, 12, 15 in order: 8 is
    /// skipped, both 12s are added, then 15 clears them and is the only winner. The list is empty
    /// when nobody reaches the target.
    /// </summary>
    public List<MultiplayerPlayerData> GetWinningPlayers()
    {
        List<MultiplayerPlayerData> winners = new List<MultiplayerPlayerData>();
        int currentHighestScore = -1;

        foreach (var score in scores)
        {
            int playerEndScore = score.EndScore;

            if (winners.Count > 0)
            {
                //If there are end score was higher than the one we know and there were already winners, let's clean them
                if (playerEndScore > currentHighestScore)
                {
                    winners.Clear();
                    currentHighestScore = playerEndScore;
                }

                //We allow for a tie for top place
                if (playerEndScore >= currentHighestScore)
                {
                    winners.Add(score.player);
                }
            }
            else
            {
                if (playerEndScore >= targetScore)
                {
                    winners.Add(score.player);
                    currentHighestScore = playerEndScore;
                }
            }
        }

        return winners;
    }

    public List<MultiplayerPlayerData> GetLosingPlayers()
    {
        List<MultiplayerPlayerData> winners = GetWinningPlayers();
        List<MultiplayerPlayerData> losers = new List<MultiplayerPlayerData>();

        foreach (var score in scores)
        {
            if (!winners.Contains(score.player))
            {
                losers.Add(score.player);
            }
        }

        return losers;
    }
}
