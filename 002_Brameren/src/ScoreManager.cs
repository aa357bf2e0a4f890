/*
 * Wraps a ScoreBoard with round logic. Scores are stamped with the board's current round. When
 * several players tie at the top, NewRound marks a tie-breaker and pre-ranks the losers by score.
 * UpdateDeadPlayers then records players removed during the round in elimination groups, and end
 * positions come from that order instead of from the scores. The elimination list is created only
 * in NewRound, so NewRound has to run before the tie-breaker methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LinqExtensions;
using UnityEngine;

public class ScoreManager
{
    private ScoreBoard scoreBoard;

    public bool IsTieBreakerRound { get; private set; }
    /// <summary>
    /// Groups of UIDs in elimination order, earliest first; each group shares one finishing place.
    /// </summary>
    private List<List<string>> eliminatedPlayerUIDs;
    /// <summary>
    /// How many removed players have already been placed into elimination groups.
    /// </summary>
    private int deadPlayers;

    /// <summary>
    /// Builds the board from the current players only on the first call; later calls change the
    /// target and keep the scores.
    /// </summary>
    public void SetRequirements(int targetScore)
    {
        if (scoreBoard == null)
        {
            MultiplayerPlayerData[] playerDatas = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData;

            scoreBoard = new ScoreBoard(targetScore);

            foreach (MultiplayerPlayerData player in playerDatas)
            {
                scoreBoard.scores.Add(new PlayerScoreData(player));
            }
        }
        else
        {
            scoreBoard.targetScore = targetScore;
        }
    }

    public void OverrideScoreBoard(MultiplayerPlayerData[] playerData, int targetScore)
    {
        scoreBoard = new ScoreBoard(targetScore);

        foreach (MultiplayerPlayerData player in playerData)
        {
            scoreBoard.scores.Add(new PlayerScoreData(player));
        }
    }

    public void NewRound()
    {
        eliminatedPlayerUIDs  = new List<List<string>>();
        deadPlayers = 0;

        List<MultiplayerPlayerData> winners = scoreBoard.GetWinningPlayers();
        // Two or more players tied at the top score, at or past the target, make this a
        // tie-breaker round.
        IsTieBreakerRound = winners.Count > 1;

        if (IsTieBreakerRound)
        {
            //From winner to looser the eliminatedPlayers will be, if everyone has died this will be:
            //1- Last player
            //2- second last
            //3- third last
            //4- etc
            
            List<string> losingUids = scoreBoard.GetLosingPlayers().SelectSafeList(i => i.uid);

            var pairs = new List<KeyValuePair<string, int>>();
            foreach (string uid in losingUids)
            {
                pairs.Add(new KeyValuePair<string, int>(uid, scoreBoard.GetScoreForPlayer(uid)));
            }
            // The ascending sort makes the lowest-scoring losers the first group, and equal scores
            // share a group. Losers with 2, 4 and 4 points give two groups: one with the 2-point
            // player and one with both 4-point players.
            pairs.Sort((x, y) => x.Value.CompareTo(y.Value));

            int currentMinScore = int.MinValue;


            foreach (KeyValuePair<string, int> row in pairs)
            {
                if (row.Value != currentMinScore)
                {
                    eliminatedPlayerUIDs.Add(new List<string>());
                }

                currentMinScore = row.Value;

                eliminatedPlayerUIDs[eliminatedPlayerUIDs.Count - 1].Add(row.Key);
            }
        }
    }

    public void ResetScore()
    {
        if (scoreBoard == null)
        {
            return;
        }

        scoreBoard.ResetScores();
    }

    public void Score(string uid, int addScore)
    {
        int round = SingleSceneSingleton<BoardManager>.Instance.CurrentRound;
        scoreBoard.IncrementScoreForPlayer(uid, round, addScore);
    }

    public int GetEndPositionForPlayer(string uid)
    {
        if (SingleSceneSingleton<BoardManager>.Instance.IsTieBreaker)
        {
            MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;
            // Players still on the map all share this position, which is the count of player
            // objects.
            int playerPosition = mapData.playerObjects.Count;
            
            if (mapData.playerObjects.AnySafe(i => i.playerData.uid == uid))
            {
                return playerPosition;
            }

            // Walks from the most recent group back and adds each group's size, so later
            // eliminations rank higher. With one player left and groups [a], [b, c]: b and c get 1
            // + 2 = 3, and a gets 3 + 1 = 4.
            for (int i = eliminatedPlayerUIDs.Count - 1; i >= 0; i--)
            {
                List<string> list = eliminatedPlayerUIDs[i];
                playerPosition += list.Count;

                if (list.Contains(uid))
                {
                    return playerPosition;
                }
            }

            //This shouldn't happen
            throw new KeyNotFoundException($"uid {uid} was not apart of this game?");
        }
        else
        {
            return scoreBoard.GetPlayerScorePosition(uid);
        }
    }

    public List<MultiplayerPlayerData> GetWinningPlayers()
    {
        return scoreBoard.GetWinningPlayers();
    }

    /// <summary>
    /// Acts only in a tie-breaker, and only when more players have been removed than are counted.
    /// Every newly removed player found in one call goes into a single group, so players removed
    /// between two calls share a place.
    /// </summary>
    public void UpdateDeadPlayers()
    {
        if (!SingleSceneSingleton<BoardManager>.Instance.IsTieBreaker)
            return;

        var mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;

        if (mapData.removedPlayerObjects.Count > deadPlayers)
        {
            var killedPlayeruids = new List<string>();
            
            foreach (var playerObject in mapData.removedPlayerObjects)
            {
                if (eliminatedPlayerUIDs.AnySafe(i => i.Contains(playerObject.playerData.uid)))
                {
                    continue;
                }

                killedPlayeruids.Add(playerObject.playerData.uid);
            }

            deadPlayers += killedPlayeruids.Count;
            eliminatedPlayerUIDs.Add(killedPlayeruids);
        }
    }

    /// <summary>
    /// A regular round ends on any winner, even a tie, or when one or no player is left alive. A
    /// tie-breaker round ends only when one or no player is left alive.
    /// </summary>
    public bool IsRoundEnded()
    {
        int aliveCount = SingleSceneSingleton<BoardManager>.Instance.MapData.GetLivingPlayerObjectCount();

        if (!SingleSceneSingleton<BoardManager>.Instance.IsTieBreaker)
        {
            var winners = scoreBoard.GetWinningPlayers();

            //There's a player with enough points
            if (winners.Count >= 1)
            {
                return true;
            }
            // We're done if there's only one player left in the round
            if (aliveCount <= 1)
            {
                return true;
            }

            return false;
        }
        else if (aliveCount <= 1)
        {
            // We're done if there's only one player left in the round
            return true;
        }
        else
        {
            // There's more than one player, and the tie breaker round is not done yet.
            return false;
        }
    }

    /// <summary>
    /// Stricter than IsRoundEnded: a regular round needs exactly one player at the top score, and
    /// living players are not counted. So a tie at the target ends the round with no winner.
    /// </summary>
    public bool IsThereAWinner()
    {
        //If it's a regular round, check the scoreboard
        if (!SingleSceneSingleton<BoardManager>.Instance.IsTieBreaker)
        {
            var winners = scoreBoard.GetWinningPlayers();

            //There's a player with enough points
            if (winners.Count == 1)
            {
                return true;
            }
        }
        else
        {
            //If it's a tieBreaker round
            int aliveCount = SingleSceneSingleton<BoardManager>.Instance.MapData.GetLivingPlayerObjectCount();

            // Only one player left in the round is a winner
            if (aliveCount <= 1)
            {
                return true;
            }
        }

        return false;
    }

    public void LoadScoreData(ScoreBoard newData)
    {
        scoreBoard = newData;
    }

    public ScoreBoard GetScoreData()
    {
        return scoreBoard;
    }
}
