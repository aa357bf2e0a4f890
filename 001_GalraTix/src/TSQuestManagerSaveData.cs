/*
 * Serializable save record of a quest manager: its quest entries and clue count.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TSQuestManagerSaveData<T> where T : TSQuestSaveData
{
    public List<T> quests;
    public int amountOfCluesGathered = 0;
}
