/*
 * Captures a death match score board as serializable data: the target score, the player ids, and
 * one entry per player that pairs the id with a round score built from the board's. Both lists are
 * filled by walking the board's scores in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class DeathMatchScoreBoardSaveData : BaseScoreBoardSaveData
{
    public int targetScore;
    public List<long> playerUIDs;
    public List<DeathMatchPlayerRoundScoreSaveData> allRoundScores;
    
    public DeathMatchScoreBoardSaveData(DeathMatchScoreBoard scoreBoard)
    {
        this.targetScore = scoreBoard.targetScore;
        this.playerUIDs = new List<long>(scoreBoard.scores.Keys);
        this.allRoundScores = new List<DeathMatchPlayerRoundScoreSaveData>(scoreBoard.scores.Count);
        foreach(KeyValuePair<long, DeathMatchPlayerRoundScore> score in scoreBoard.scores)
        {
            this.allRoundScores.Add(new DeathMatchPlayerRoundScoreSaveData(score.Key, score.Value));
        }
    }
}

[Serializable]
public class DeathMatchPlayerRoundScoreSaveData
{
    public long uid;
    public DeathMatchPlayerRoundScore roundScore;

    public DeathMatchPlayerRoundScoreSaveData(long uid, DeathMatchPlayerRoundScore roundScore)
    {
        this.uid = uid;
        // Builds a new round score object from the board's one rather than storing the board's
        // reference.
        this.roundScore = new DeathMatchPlayerRoundScore(roundScore);
    }
}
