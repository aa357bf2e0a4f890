/*
 * A score entry that adds an alive count to the base score. Comparison ranks by the base
 * comparison first and falls back to alive count on a tie. Adding another entry sums both parts.
 */
using System;
using UnityEngine;

[Serializable]
public class DeathMatchScoreEntry : BaseScoreEntry
{
    public int aliveCount;

    public DeathMatchScoreEntry(int score, int aliveCount) : base(score)
    {
        this.aliveCount = aliveCount;
    }

    public DeathMatchScoreEntry(DeathMatchScoreEntry score) : base(score)
    {
        this.aliveCount = score.aliveCount;
    }

    public override int CompareTo(BaseScoreEntry other)
    {
        // The cast runs before any comparison, so an entry of another type throws
        // InvalidCastException here.
        DeathMatchScoreEntry otherScore = (DeathMatchScoreEntry)other;
        int baseCompare = base.CompareTo(other);
        if (baseCompare != 0)
        {
            return baseCompare;
        }
        else
        {
            return (this.aliveCount.CompareTo(otherScore.aliveCount));
        }
    }

    public override void AddToScore(BaseScoreEntry addScore)
    {
        base.AddToScore(addScore);
        DeathMatchScoreEntry deathmatchScore = (DeathMatchScoreEntry)addScore;
        this.aliveCount += deathmatchScore.aliveCount;
    }
}
