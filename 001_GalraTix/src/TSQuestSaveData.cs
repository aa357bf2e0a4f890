/*
 * Serializable base record of one quest's identifier and progress.
 */
using System;

[Serializable]
public class TSQuestSaveData
{
    public string identifier;
    public float progress;
}
