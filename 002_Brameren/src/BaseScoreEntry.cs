/*
 * A score carrying one integer that totals sum and rankings compare; subclasses may override
 * CompareTo and AddToScore to weigh further fields.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class BaseScoreEntry
{
    public int scoreValue;

    public BaseScoreEntry(int scoreValue)
    {
        this.scoreValue = scoreValue;
    }
    public BaseScoreEntry(BaseScoreEntry other)
    {
        this.scoreValue = other.scoreValue;
    }
    public virtual int CompareTo(BaseScoreEntry other)
    {
        return scoreValue.CompareTo(other.scoreValue);
    }
    public virtual void AddToScore(BaseScoreEntry addScore)
    {
        scoreValue += addScore.scoreValue;
    }
}
