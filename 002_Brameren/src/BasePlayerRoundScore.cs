using System.Collections.Generic;
using System.Reflection;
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
        // The entry list and totalScore are both copied, so each object keeps its own total.
        totalScore = CloneTotal(copy.totalScore);
    }

    private static T CloneTotal(T source)
    {
        if (source == null) return null;
        return (T)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(source, null);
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
