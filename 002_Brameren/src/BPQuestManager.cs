/*
 * Keeps the player's battle-pass quest list and clue stamps on top of TSQuestManager, and limits
 * two actions by local day: renewing the quest list and replacing one quest. Both limits store the
 * tick count of the player's local time, which is UTC now shifted by the profile timezone, at the
 * moment the action last ran. Each opens again once the local midnight after that moment has
 * passed. A replacement is not picked at random: it builds the quest whose id came with the save
 * data and puts it into the replaced quest's slot. LoadSub sets the stamp list, timestamps and
 * replacement id that the other members read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Opencoding.CommandHandlerSystem;
using Brameren;
using LinqExtensions;

public class BPQuestManager : TSQuestManager<BPQuest, DailyQuestRecord, BPQuestManagerSaveData, BPQuestSaveData>
{
    /// <summary>
    /// Set by the constructor, so it points at the most recently constructed manager.
    /// </summary>
    private static BPQuestManager instance;
    private List<BPStamp> clues;
    private long renewQuestTimestamp;
    private long replaceQuestTimestamp;
    private int replaceQuestId;

    public BPQuestManager()
    {
        instance = this;
        // Registers this type's [CommandHandler] methods, which are the two test scene commands
        // below.
        CommandHandlers.RegisterCommandHandlers(typeof(BPQuestManager));
    }

    public static BPQuestManager Instance
    {
        get
        {
            return instance;
        }
    }

    public float GetSecondsUntilRenew()
    {
        return GetSecondsUntilEndTimestamp(renewQuestTimestamp);
    }

    public float GetSecondsUntilReplace()
    {
        return GetSecondsUntilEndTimestamp(replaceQuestTimestamp);
    }

    /// <summary>
    /// Returns the seconds from now until the local midnight that ends the day of timestamp; the
    /// value is negative once that midnight has passed. E.g. for a save at 15:30, adding 9 hours
    /// gives 00:30 the next day, and Date truncates that to midnight.
    /// </summary>
    private float GetSecondsUntilEndTimestamp(long timestamp)
    {
        // Build current target datetime by setting current date and time from timestamp
        var savedDateTime = new DateTime(timestamp);
        var targetDatetime = savedDateTime.AddHours(24 - savedDateTime.Hour).Date;

        // Calculate difference
        var currentDatetime = new DateTime(GetUserLocalTimestamp());
        var timeSpan = targetDatetime - currentDatetime;
        var result = (float)timeSpan.TotalSeconds;

        return result;
    }

    private void ApplyRenewTimestamp()
    {
        renewQuestTimestamp = GetUserLocalTimestamp();
    }

    private void ApplyReplaceTimestamp()
    {
        replaceQuestTimestamp = GetUserLocalTimestamp();
    }

    private long GetUserLocalTimestamp()
    {
        // Shifting UTC by the profile's timezone hours makes day boundaries fall on the player's
        // local midnight. All stored timestamps use this shifted clock.
        var utcNow = TimeHelper.nowDT;
        utcNow = utcNow.AddHours(PlayerProfile.Instance.Timezone.value);
        return utcNow.Ticks;
    }

    public override void RenewQuests()
    {
        // Goes on only once at least two seconds have passed since the midnight that follows the
        // last renewal.
        if(GetSecondsUntilRenew() > -2f)
        {
            return;
        }

		// If the setting is missing, renewal is blocked outright.
		if (DataManager.SettingsModel.TryGetValue(SettingsIdentifier.GiveBPQuestCountWhenBattleStart, out int maxCount) == false)
		{
			return;
		}

		// Only a list holding fewer quests than the configured count is renewed.
		if (quests.Count >= maxCount)
		{
			return;
		}

		// The timestamp is stored right after asking for renewal, so a second press on the same
		// local day stops at the first check.
		MetaGame.DailyQuests.CheckRenewQuests();
        ApplyRenewTimestamp();
    }

    public override bool CanReplaceQuest()
    {
        // True once the local midnight after the last replacement has passed, which allows at most
        // one replacement per local day.
        return GetSecondsUntilReplace() < 0f;
    }

    public override bool TryReplaceQuest(string identifier, out string newIdentifier)
    {
        newIdentifier = null;

        if(CanReplaceQuest() == false)
        {
            return false;
        }

        int questIndex = quests.FindIndex(q => q.Identifier == identifier);

        if(questIndex == -1)
        {
            return false;
        }

        var newQuest = GenerateQuest();
        if (newQuest == null)
        {
            return false;
        }

        // The new quest takes over the old quest's slot in place of the -1 that GenerateQuest
        // gives it, and it stays at the same list position.
        newQuest.SlotIndex = quests[questIndex].SlotIndex;

		ApplyReplaceTimestamp();
        quests[questIndex] = newQuest;
        newIdentifier = newQuest.Identifier;
        return true;
    }

    protected override BPQuest GenerateQuest()
    {
        // A zero id means no replacement quest was supplied. Null is also returned when that quest
        // is already in the list or has no datasheet record, and TryReplaceQuest then fails
        // without touching the timestamp.
        if (replaceQuestId == 0)
        {
            return null;
        }

        var existingQuest = GetQuestById(replaceQuestId.ToString());
        if (existingQuest != null)
        {
            return null;
        }

        var datasheetRecord = DataManager.DailyQuestModel.GetById((DailyQuestIdentifier)replaceQuestId);
        if(datasheetRecord == null)
        {
            return null;
        }

        var newQuest = new BPQuest(datasheetRecord, -1, 0f, -1f);
        return newQuest;
    }

    protected override BPQuest LoadQuest(BPQuestSaveData saveData)
    {
        // An empty identifier maps to id 0; a non-numeric one makes int.Parse throw.
        int id = 0;
        if (!string.IsNullOrEmpty(saveData.identifier))
        {
            id = int.Parse(saveData.identifier);
        }

        var datasheetRecord = DataManager.DailyQuestModel.GetById((DailyQuestIdentifier)id);
        var quest = new BPQuest(datasheetRecord, saveData.slotIndex, saveData.progress, saveData.viewedProgress);
        return quest;
    }

    /// <summary>
    /// The server grants a completed quest's reward when the quest is reported as viewed (its
    /// reply carries QUEST_REWARDS), so claiming reports this quest as viewed; the base then drops
    /// it from the local list.
    /// </summary>
    protected override bool TryClaimQuestRewardSub(BPQuest quest)
    {
        MetaGame.DailyQuests.TriggerQuestsViewed(new List<string> { quest.Identifier }, false);
        return true;
    }

    protected override bool CanIncrementAmountOfClues()
    {
        return true;
    }

    /// <summary>
    /// Compares the base's gathered clue count with the configured number needed to complete the
    /// pass.
    /// </summary>
    protected override bool HasEnoughClues()
    {
        // Check if we player has enough clues
        if (DataManager.SettingsModel.TryGetValue(SettingsIdentifier.ClueCountBPPassComplete, out int cluesNeeded) == false)
        {
            return false;
        }

        return amountOfCluesGathered >= cluesNeeded;
    }

    public BPStamp GetClueByIndex(int index)
    {
        // Matches the stamp's index field, not its list position, and returns null when no stamp
        // matches.
        for(int i = 0; i < clues.Count; i++)
        {
            if(clues[i].index == index)
            {
                return clues[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Walks stamps in list order and returns the first uncompleted stamp. If the stamp before it
    /// was completed less than a day ago, that completed stamp is returned instead. E.g. [done 30h
    /// ago, done 3h ago, open] returns the second stamp. If all stamps are completed the last one
    /// is returned; an empty list gives null.
    /// </summary>
    public BPStamp GetClueOfToday()
    {
        bool todayCompleted = false;
        BPStamp uncompletedStamp = null;

        for(int i = 0; i < clues.Count; i++)
        {
            bool completed = clues[i].Completed;

            if(todayCompleted && completed == false)
            {
                break;
            }

            uncompletedStamp = clues[i];

            if (completed == false)
            {
                break;
            }

            var achievedTimestamp = clues[i].achievedDayTimestamp;
            var achievedDay = new DateTime(achievedTimestamp);
            var todayDay = TimeHelper.nowDT;

            // Days counts whole days, so anything under 24 hours ago counts as today. This
            // compares against TimeHelper.nowDT without the timezone shift.
            var daysDiff = (todayDay - achievedDay).Days;

            if(daysDiff < 1)
            {
                todayCompleted = true;
            }
        }

        return uncompletedStamp;
    }

    public int GetCompletedClueCount()
    {
        return clues.CountSafe(c => c.Completed);
    }

    protected override void LoadSub(BPQuestManagerSaveData saveData)
    {
        clues = saveData.stamps;
        renewQuestTimestamp = saveData.RenewQuestTimestamp;
        replaceQuestId = saveData.ReplaceQuestId;
        replaceQuestTimestamp = saveData.ReplaceQuestTimestamp;
    }

    protected override BPQuestManagerSaveData SaveSub()
    {
        return new BPQuestManagerSaveData(clues, renewQuestTimestamp, replaceQuestTimestamp, replaceQuestId);
    }

    /// <summary>
    /// Console commands that open the quest test scene additively and close it again.
    /// </summary>
    [CommandHandler]
    private static void DailyQuestsTestOpen()
    {
        GalraTix.GalraTixManager.
        LoadScene("DailyQuestsTestScene", true, UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }
    [CommandHandler]
    private static void DailyQuestsTestClose()
    {
        GalraTix.GalraTixManager.
        UnloadScene("DailyQuestsTestScene");
    }
}
