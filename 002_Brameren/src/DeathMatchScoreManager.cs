/*
 * Drives a death match score board, built either fresh from player ids and a target score or from
 * saved data. Each scoring, alive or death event becomes a DeathMatchScoreEntry given to one
 * player.
 */
using UnityEngine;

public class DeathMatchScoreManager : BaseScoreManager<DeathMatchScoreBoard, DeathMatchPlayerRoundScore, DeathMatchScoreEntry>
{
    public DeathMatchScoreManager(long[] players, int targetScore)
    {
        scoreBoard = new DeathMatchScoreBoard(targetScore, players);
    }

    public DeathMatchScoreManager(BaseScoreBoardSaveData newData)
    {
        scoreBoard = new DeathMatchScoreBoard((DeathMatchScoreBoardSaveData)newData);
    }

    public override void Score(long uid, int addScore)
    {
        // A negative change is dropped while the player's score is 0. For example, Score(uid, -1)
        // at 0 does nothing, while at 1 it applies.
        if ( this.GetScoreForPlayer( uid ) == 0 && addScore < 0 )
        {
            return;
        }
        DeathMatchScoreEntry score = new DeathMatchScoreEntry(addScore, 0);
        scoreBoard.GiveScoreToPlayer(uid, score);
    }

    public void OnAlive(long uid)
    {
        DeathMatchScoreEntry score = new DeathMatchScoreEntry(0, 0);
        scoreBoard.GiveScoreToPlayer(uid, score);
    }

    public void OnDeath(long uid)
    {
        // A death subtracts one from the alive count and leaves the score itself untouched.
        DeathMatchScoreEntry score = new DeathMatchScoreEntry(0, -1);
        scoreBoard.GiveScoreToPlayer(uid, score);
    }
}
