/*
 * Supplies the deathmatch form of the score board: a board keyed by UID whose records start from a
 * zero entry, plus a way to rebuild a board from its save data.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DeathMatchPlayerRoundScore : BasePlayerRoundScore<DeathMatchScoreEntry>
{
    public DeathMatchPlayerRoundScore(DeathMatchScoreEntry emptyTotalScore) : base(emptyTotalScore)
    {
    }

    public DeathMatchPlayerRoundScore(DeathMatchPlayerRoundScore copy) : base(copy)
    {
        totalScore = new DeathMatchScoreEntry(copy.totalScore);
    }
}

public class DeathMatchScoreBoard : BaseScoreBoard<DeathMatchPlayerRoundScore, DeathMatchScoreEntry>
{
    public DeathMatchScoreBoard(int targetKills, long[] playerUIDs) : base(targetKills, playerUIDs)
    {
    }

    public DeathMatchScoreBoard(DeathMatchScoreBoardSaveData saveData) : base(saveData.targetScore, saveData.playerUIDs.ToArray())
    {
        // Saved entries are replayed through GiveScoreToPlayer, so totals are summed again rather
        // than loaded; a saved uid missing from playerUIDs throws.
        foreach (var roundScoreInfo in saveData.allRoundScores)
        {
            foreach (var roundScore in roundScoreInfo.roundScore.scoreEntries)
            {
                this.GiveScoreToPlayer(roundScoreInfo.uid, roundScore);
            }
        }
    }

    protected override DeathMatchPlayerRoundScore CreateScoreEntry()
    {
        // Each record gets its own new empty total, since AddScoreElement adds into that object in
        // place and a shared one would merge players' scores.
        return new DeathMatchPlayerRoundScore(CreateEmptyScoreElement());
    }

    protected override DeathMatchScoreEntry CreateEmptyScoreElement()
    {
        return new DeathMatchScoreEntry(0, 0);
    }

    public override BaseScoreBoardSaveData GetSaveData()
    {
        return new DeathMatchScoreBoardSaveData(this);
    }
}
