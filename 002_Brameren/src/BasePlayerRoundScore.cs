using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One player's score entries plus a running total kept in step by AddScoreElement.
/// </summary>
[System.Serializable]
public abstract class BasePlayerRoundScore<T> where T : BaseScoreEntry
{
    public List<T> scoreEntries;

    public T totalScore;

    public BasePlayerRoundScore(T emptyTotalScore)
    {
        scoreEntries = new List<T>();
        totalScore = emptyTotalScore;
    }

    public BasePlayerRoundScore(BasePlayerRoundScore<T> copy)
    {
        scoreEntries = new List<T>(copy.scoreEntries);
        // The entry list is copied here; a subclass gives the copy its own totalScore, which
        // AddScoreElement changes in place.
        totalScore = copy.totalScore;
    }

    public int CompareTo(BasePlayerRoundScore<T> other)
    {
        return totalScore.CompareTo(other.totalScore);
    }

    public void AddScoreElement(T addScore)
    {
        scoreEntries.Add(addScore);
        totalScore.AddToScore(addScore);
    }
}
