/*
 * Holds the manager-level state that BPQuestManager.SaveSub writes and LoadSub reads back: the
 * clue stamps, the renew and replace timestamps in local-time ticks, and the id of the quest
 * offered as a replacement. BPStamp is one clue stamp, copied field by field from a server stamp.
 */
using System.Collections.Generic;
using UnityEngine;

public class BPQuestManagerSaveData : TSQuestManagerSaveData<BPQuestSaveData>
{
    public readonly List<BPStamp> stamps;
    public readonly long RenewQuestTimestamp;
    public readonly long ReplaceQuestTimestamp;
    public readonly int ReplaceQuestId;

    public BPQuestManagerSaveData(List<BPStamp> stamps, long renewQuestTimestamp, long replaceQuestTimestamp, int replaceQuestId)
    {
        this.stamps = stamps;

        RenewQuestTimestamp = renewQuestTimestamp;

        ReplaceQuestTimestamp = replaceQuestTimestamp;

        ReplaceQuestId = replaceQuestId;
    }
}

public class BPStamp
{
    public int index;
    public float progress;
    public float viewedProgress;
    public long achievedDayTimestamp;

    public BPStamp(DailyQuestsFNModel.ServerQuestStamp serverQuestStamp)
    {
        this.index = serverQuestStamp.index;
        this.progress = serverQuestStamp.progress;
        this.viewedProgress = serverQuestStamp.viewedProgress;
        this.achievedDayTimestamp = serverQuestStamp.achievedDayTimestamp;
    }

    public bool Completed
    {
        get
        {
            // Only a progress of exactly 1 counts as completed.
            return progress == 1f;
        }
    }
}
