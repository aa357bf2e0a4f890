/*
 * Mirrors the server's daily-quest and quest-stamp data sections into local lists, then rebuilds a
 * quest-manager save from them and loads it into the BPQuestManager singleton. Quest section
 * changes and profile changes set didDailyQuestsChange and stamp lastDailyQuestsCheckTimestamp.
 * OnPlayerDataChangeFinished consumes that flag once per batch, so it has to run after the section
 * changes it should reflect. UnityUpdate asks the manager to renew quests at most once per five
 * seconds of unscaled time after the last check or change. The Trigger and TryReplace methods send
 * commands to the server and turn its replies into rewards, analytics calls and events.
 */
using System;
using System.Collections.Generic;
using Brameren;
using TSFoxgloveExtensions;
using UnityEngine;

public class DailyQuestsFNModel : BaseFoxgloveNetworkModel
{
    #region Serialized  Data

    /// <summary>
    /// One server daily-quest section, keyed by the identifier parsed from the section id;
    /// OnDailyQuestSectionChange updates an existing entry in place rather than adding a second
    /// one.
    /// </summary>
    [System.Serializable]
    public class ServerDailyQuest
    {
        public DailyQuestIdentifier identifier;
        public int slotIndex;
        public float progress;
        public float viewedProgress;
    }

    /// <summary>
    /// One quest-stamp section, keyed by index; achievedDayTimestamp holds the converted client
    /// date, or stays 0 when the server sent 0 or nothing.
    /// </summary>
    [System.Serializable]
    public class ServerQuestStamp
    {
        public int index;
        public float progress;
        public float viewedProgress;
        public long achievedDayTimestamp;
    }

    #endregion //Serialized  Data

    #region Props & Fields

    #region Private

    /// <summary>
    /// Seconds of unscaled time that UnityUpdate waits after the last check or server change before
    /// calling RenewQuests again.
    /// </summary>
    private const float DAILY_QUEST_RENEW_CHECK_INTERVAL = 5.0F;

    /// <summary>
    /// Starting at float.MinValue makes the interval check in UnityUpdate pass on the first frame
    /// where the other conditions hold.
    /// </summary>
    private float lastDailyQuestsCheckTimestamp = float.MinValue;
    /// <summary>
    /// Dirty flag set by quest section changes and by profile changes that differ;
    /// OnPlayerDataChangeFinished clears it and rebuilds the manager data only while it is set.
    /// </summary>
    private bool didDailyQuestsChange = false;

    private List<ServerDailyQuest> serverDailyQuests = new List<ServerDailyQuest>();
    private List<ServerQuestStamp> serverQuestStamps = new List<ServerQuestStamp>();

    /// <summary>
    /// Both timestamps are stored after ServerToClientDate conversion and are handed to
    /// BPQuestManagerSaveData as they are.
    /// </summary>
    private long serverRenewQuestTimestamp;
    private long serverReplaceQuestTimestamp;
    private int serverReplaceQuestId;
    
    /// <summary>
    /// Overwritten on every profile change, so it is null whenever the profile lacks
    /// dailyquest_grandprize_id.
    /// </summary>
    private string currentGrandPrizeId;
    public string CurrentGrandPrizeId
    {
        get
        {
            return currentGrandPrizeId;
        }
    }
    #endregion //Private

    #region Public

    /// <summary>
    /// Set from dailyquest_grandprize_claimed in OnProfileChanged, where only the value 1 counts as
    /// claimed.
    /// </summary>
    public bool DidClaimGrandPrize;

    #endregion //Public

    // Delegates & events
    public event Action OnDailyQuestsUpdated;
    /// <summary>
    /// Raised with the old and the new quest identifier as soon as the local replacement succeeds,
    /// before the server has answered.
    /// </summary>
    public event Action<string, string> OnDailyQuestReplaced;

    public event Action OnDailyQuestsGrandPrizeReceived;
    #endregion //Props & Fields

    #region Foxglove Override
    /// <summary>
    /// Routes by section type; any type other than dailyquest and queststamp throws
    /// NotImplementedException.
    /// </summary>
    public override void OnSpecificSectionChange (SectionChange change, DataSection ds)
    {
        if (ds.type == "dailyquest")
            OnDailyQuestSectionChange(change, ds);
        else if (ds.type == "queststamp")
            OnQuestStampSectionChange(change, ds);
        else
        {
            throw new NotImplementedException();
        }
    }

    void OnDailyQuestSectionChange(SectionChange change, DataSection ds)
    {
        // The flag and timestamp are set before any checks, so even a deletion or an unparseable
        // id triggers a rebuild in OnPlayerDataChangeFinished and delays UnityUpdate's next renew
        // by five seconds.
        didDailyQuestsChange = true;
        lastDailyQuestsCheckTimestamp = Time.unscaledTime;

        if (change == SectionChange.Created || change == SectionChange.Modified)
        {
            int qIdentifierInt;
            // A non-numeric section id is ignored and leaves the quest list unchanged.
            if (!Int32.TryParse(ds.id, out qIdentifierInt))
                return;

            DailyQuestIdentifier questId = (DailyQuestIdentifier)qIdentifierInt;

            int slotIndex;
            // Missing fields default to 0.
            ds.Get("slot_index", out slotIndex, 0);

            float progress;
            ds.Get("progress", out progress, 0);

            float viewedProgress;
            ds.Get("viewed_progress", out viewedProgress, 0);

            int arrIndex = serverDailyQuests.FindIndex(
                delegate(ServerDailyQuest quest)
            {
                return quest.identifier == questId;
            }
            );

            // An unknown identifier appends a new entry and a known one is overwritten, so the
            // list keeps one entry per identifier.
            if (arrIndex == -1)
            {
                serverDailyQuests.Add(new ServerDailyQuest());
                arrIndex = serverDailyQuests.Count - 1;
            }

            serverDailyQuests[arrIndex].identifier = questId;
            serverDailyQuests[arrIndex].slotIndex = slotIndex;
            serverDailyQuests[arrIndex].progress = progress;
            serverDailyQuests[arrIndex].viewedProgress = viewedProgress;
        }
        else if (change == SectionChange.Deleted)
        {
            int qIdentifierInt;
            if (!Int32.TryParse(ds.id, out qIdentifierInt))
                return;
            DailyQuestIdentifier questId = (DailyQuestIdentifier)qIdentifierInt;

            int arrIndex = serverDailyQuests.FindIndex(
                delegate(ServerDailyQuest quest)
            {
                return quest.identifier == questId;
            }
            );

            // Deleting an identifier that is not in the list does nothing.
            if (arrIndex != -1)
                serverDailyQuests.RemoveAt(arrIndex);
        }
    }

    /// <summary>
    /// Unlike quest changes, stamp changes set neither didDailyQuestsChange nor the check
    /// timestamp, so they reach the quest manager only on the next rebuild caused by a quest or
    /// profile change.
    /// </summary>
    void OnQuestStampSectionChange(SectionChange change, DataSection ds)
    {
        if (change == SectionChange.Created || change == SectionChange.Modified)
        {
            int stampIndex;
            if (!Int32.TryParse(ds.id, out stampIndex))
                return;

            int slotIndex;
            ds.Get("slot_index", out slotIndex, 0);

            float progress;
            ds.Get("progress", out progress, 0);

            float viewedProgress;
            ds.Get("viewed_progress", out viewedProgress, 0);

            long achievedDayTimestamp;
            ds.Get("achieved_day_ts", out achievedDayTimestamp, 0L);

            // 0 is kept as is rather than converted, so a stamp without an achieved day keeps 0.
            if (achievedDayTimestamp != 0L)
            {
                achievedDayTimestamp = PlayerProfile.ServerToClientDate(achievedDayTimestamp);
            }

            // Upsert by stamp index, with the same one-entry-per-key rule as the quest list.
            int arrIndex = serverQuestStamps.FindIndex(
                delegate(ServerQuestStamp qs) { return qs.index == stampIndex; }
            );

            if (arrIndex == -1)
            {
                serverQuestStamps.Add(new ServerQuestStamp());
                arrIndex = serverQuestStamps.Count - 1;
            }

            serverQuestStamps[arrIndex].index = stampIndex;
            serverQuestStamps[arrIndex].progress = progress;
            serverQuestStamps[arrIndex].viewedProgress = viewedProgress;
            serverQuestStamps[arrIndex].achievedDayTimestamp = achievedDayTimestamp;
        }
        else if (change == SectionChange.Deleted)
        {
            int stampIndex;
            if (!Int32.TryParse(ds.id, out stampIndex))
                return;

            int arrIndex = serverQuestStamps.FindIndex(
                delegate(ServerQuestStamp qs)
            {
                return qs.index == stampIndex;
            }
            );

            if (arrIndex != -1)
                serverQuestStamps.RemoveAt(arrIndex);
        }
    }
    #endregion //Foxglove Override

    public DailyQuestsFNModel(Brameren.Dataset userData)
        : base(userData)
    {
    }

    /// <summary>
    /// Builds a full save from the mirrored lists and loads it into the quest manager, then raises
    /// OnDailyQuestsUpdated. It returns at once when nothing changed since the last rebuild.
    /// </summary>
    public void OnPlayerDataChangeFinished()
    {
        if (!didDailyQuestsChange)
            return;

        didDailyQuestsChange = false;

        int amountOfCluesGathered = 0;

        List<BPStamp> stampDataList = new List<BPStamp>(serverQuestStamps.Count);

        for (int i = 0; i < serverQuestStamps.Count; ++i)
        {
            BPStamp stamp = new BPStamp(serverQuestStamps[i]);
            // Each completed stamp counts as one gathered clue; for example, three stamps with two
            // completed give amountOfCluesGathered = 2.
            if (stamp.Completed)
            {
                ++amountOfCluesGathered;
            }

            stampDataList.Add(stamp);
        }

        // The server lists stamps in arrival order, so they are sorted by index; stamps that
        // arrived as 2, 0, 1 are passed as 0, 1, 2.
        stampDataList.Sort(
            delegate (BPStamp a, BPStamp b)
            {
                return a.index.CompareTo(b.index);
            }
        );


        BPQuestManagerSaveData savedData = new BPQuestManagerSaveData(stampDataList, serverRenewQuestTimestamp, serverReplaceQuestTimestamp, serverReplaceQuestId);
        savedData.amountOfCluesGathered = amountOfCluesGathered;

        savedData.quests = new List<BPQuestSaveData>(serverDailyQuests.Count);
        for (int i = 0; i < serverDailyQuests.Count; ++i)
        {
            // The enum value is sent as its decimal string, for example 7 becomes "7", which is
            // the form TryReplaceQuest later parses back with Int32.Parse.
            string identifier = ((int)serverDailyQuests[i].identifier).ToString();
            int slotIndex = serverDailyQuests[i].slotIndex;
            float progress = serverDailyQuests[i].progress;
            float viewedProgress = serverDailyQuests[i].viewedProgress;
            BPQuestSaveData quest = new BPQuestSaveData(identifier, slotIndex, progress, viewedProgress);
            savedData.quests.Add(quest);
        }

        // The next line reads Instance, so this relies on the constructor setting it.
        if (BPQuestManager.Instance == null)
            new BPQuestManager();

        BPQuestManager.Instance.Load(savedData);

        if (OnDailyQuestsUpdated != null)
        {
            OnDailyQuestsUpdated();
        }
    }

    /// <summary>
    /// Returns null when no quest manager exists yet, otherwise the manager's own save.
    /// </summary>
    BPQuestManagerSaveData ExtractQuestManagerData()
    {
        if (BPQuestManager.Instance == null)
        {
            return null;
        }

        return BPQuestManager.Instance.Save();
    }

    #region FoxgloveNetworkModel

    /// <summary>
    /// Reads the daily-quest profile fields, and any value that differs from the stored one marks
    /// the quest data dirty. The grand-prize id is overwritten without counting as a change.
    /// </summary>
    public override void OnProfileChanged(DataSection ds)
    {
        bool hasChanged = false;

        int value;
        long dateValue;

        ds.Get("dailyquest_renew_ts", out dateValue, 0L);
        if (dateValue != serverRenewQuestTimestamp)
        {
            serverRenewQuestTimestamp = PlayerProfile.ServerToClientDate(dateValue);
            hasChanged = true;
        }

        ds.Get("dailyquest_replace_ts", out dateValue, 0L);
        if (dateValue != serverReplaceQuestTimestamp)
        {
            serverReplaceQuestTimestamp = PlayerProfile.ServerToClientDate(dateValue);
            hasChanged = true;
        }

        ds.Get("dailyquest_replace_id", out value, 0);
        if (value != serverReplaceQuestId)
        {
            serverReplaceQuestId = value;
            hasChanged = true;
        }

        ds.Get("dailyquest_grandprize_claimed", out value, 0);
        // Any value other than 1, including a missing field, means not claimed.
        bool didClaimGrandPrize = value == 1;
        if (didClaimGrandPrize != DidClaimGrandPrize)
        {
            DidClaimGrandPrize = didClaimGrandPrize;
            hasChanged = true;
        }

        string grandPrizeId;
        ds.Get("dailyquest_grandprize_id", out grandPrizeId, (string)null);
        currentGrandPrizeId = grandPrizeId;

        if (hasChanged)
        {
           didDailyQuestsChange = true;
        }

        // Refreshed on every profile change, even one without differences, which pushes
        // UnityUpdate's next renew five seconds later.
        lastDailyQuestsCheckTimestamp = Time.unscaledTime;
    }

    /// <summary>
    /// Runs per frame and calls RenewQuests only when a quest manager and the menu GUI manager
    /// exist and the interval has passed. With the last change at 100.0 s, the first renew happens
    /// on the first frame after 105.0 s and then about every five seconds.
    /// </summary>
    public void UnityUpdate()
    {
        if (BPQuestManager.Instance == null)
            return;

        if (!SingleSceneSingleton<MenuGUIManager>.Exists)
            return;

        // The comparison is <=, so a frame at exactly 105.0 s still waits.
        if (Time.unscaledTime <= (lastDailyQuestsCheckTimestamp + DAILY_QUEST_RENEW_CHECK_INTERVAL))
            return;

        lastDailyQuestsCheckTimestamp = Time.unscaledTime;
        BPQuestManager.Instance.RenewQuests();
    }

    /// <summary>
    /// Sends the renew command with no arguments and does nothing with the reply.
    /// </summary>
    public void CheckRenewQuests()
    {
        UserData.Execute("dailyquest renew", (Json json) =>
        {
        }, (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes) =>
        {
        });
    }

    /// <summary>
    /// Collects the identifier of every quest the manager holds and marks them all viewed in one
    /// command.
    /// </summary>
    public void TriggerAllQuestsViewed(bool checkGrandPrize)
    {
        List<BPQuest> allQuests = BPQuestManager.Instance.GetAllQuests();
        List<string> questIdentifiers = new List<string>(allQuests.Count);
        foreach(BPQuest quest in allQuests)
        {
            questIdentifiers.Add(quest.Identifier);
        }
        TriggerQuestsViewed(questIdentifiers, checkGrandPrize);
    }

    public void TriggerQuestsViewed(List<string> questIdentifiers, bool checkGrandPrize)
    {
        UserData.Execute("dailyquest viewed", (Json json) =>
        {
            // The flag is sent as 1 or 0.
            json.Name("checkGrandPrize").Value(checkGrandPrize ? 1 : 0);
            json.Name("questIdentifiers").ArrayValue<string>(questIdentifiers);

        }, (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes) =>
        {

        string receivedRewardInfo = "";
        // A non-empty QUEST_REWARDS string is turned into a reward that is only reported to
        // analytics here and is not handed to RewardManager.
        if (recv.TryGetValue("QUEST_REWARDS", out receivedRewardInfo))
        {
            if (!String.IsNullOrEmpty(receivedRewardInfo))
            {
                CompleteRewardData reward = CompleteRewardData.CreateRewardFromDailyQuests(receivedRewardInfo);

                AnalyticsProduct product = MetaAnalytics.CreateProductFromRewards(reward);
                MetaAnalytics.SendPurchaseEvent(true, "dailyquests", null, product);
            }
        }

        string strongboxIdentifier;
        string playerClassIdentifier;
        // The strongbox grand prize is checked first; the class reward is read only when there is
        // no non-empty strongbox reward, and either one prepares the reward and raises
        // OnDailyQuestsGrandPrizeReceived.
        if (recv.TryGetValue("GRANDPRIZE_STRONGBOX_REWARD", out strongboxIdentifier) && !String.IsNullOrEmpty(strongboxIdentifier))
        {
            CompleteRewardData reward = CompleteRewardData.CreateRewardFromStrongbox(StrongboxIdentifier.GrandPrize, MetaGame.Wanted.GetActiveWantedMultiplier(), strongboxIdentifier);
            SingleSceneSingleton<RewardManager>.Instance.PrepareReward(reward);

            AnalyticsProduct product = MetaAnalytics.CreateProductFromRewards(reward);
            MetaAnalytics.SendPurchaseEvent(true, "dailyquestsgrandprize", null, product);
            MetaAnalytics.SendQuestGrandPrizeReceived(product);
            if (OnDailyQuestsGrandPrizeReceived != null)
            {
                OnDailyQuestsGrandPrizeReceived();
            }
        }
        else if (recv.TryGetValue("GRANDPRIZE_CLASS_REWARD", out playerClassIdentifier) && !String.IsNullOrEmpty(playerClassIdentifier))
        {
            // The class reward arrives as a decimal string and is parsed into the enum value, so a
            // non-numeric string throws.
            PlayerClassIdentifier rewardClassId = ((PlayerClassIdentifier)(int.Parse(playerClassIdentifier)));
            CompleteRewardData reward = CompleteRewardData.CreateCharacterReward(rewardClassId);
            SingleSceneSingleton<RewardManager>.Instance.PrepareReward(reward);

            AnalyticsProduct product = MetaAnalytics.CreateProductFromRewards(reward);
            MetaAnalytics.SendPurchaseEvent(true, "dailyquestsgrandprize", null, product);
            MetaAnalytics.SendQuestGrandPrizeReceived(product);
            if (OnDailyQuestsGrandPrizeReceived != null)
            {
                OnDailyQuestsGrandPrizeReceived();
            }
        }
        });
    }

    /// <summary>
    /// Replaces the quest locally first and returns false, without a server call, when there is no
    /// manager or the local replacement fails. Otherwise it sends the quest index, raises
    /// OnDailyQuestReplaced and returns true at once; the callback later gets true only when the
    /// reply contains NEW_QUEST.
    /// </summary>
    public bool TryReplaceQuest(BPQuest quest, Action<bool> callback)
    {
        string newQuestIdentifier;

        if (BPQuestManager.Instance == null)
            return false;

        bool replaced = BPQuestManager.Instance.TryReplaceQuest(quest.Identifier, out newQuestIdentifier);

        if (!replaced)
            return false;

        // The identifier has to be numeric, as the ones built in OnPlayerDataChangeFinished are,
        // or Int32.Parse throws.
        int questIndex = Int32.Parse(quest.Identifier);

        UserData.Execute("dailyquest replace", (Json json) =>
        {
            json.Name("questIndex").Value(questIndex);
        },
        (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes) =>
        {
            int newQuest;

            // Without NEW_QUEST in the reply, the callback gets false and no replacement analytics
            // are sent.
            if (!recv.TryGetValue("NEW_QUEST", out newQuest))
            {
                if (callback != null)
                    callback(false);
                return;
            }
            else
            {
                MetaAnalytics.SendQuestReplaced(quest.Identifier, newQuestIdentifier);
            }
            if (callback != null)
                callback(true);
        });

        if (OnDailyQuestReplaced != null)
        {
            OnDailyQuestReplaced(quest.Identifier, newQuestIdentifier);
        }

        return true;
    }

    public void AddProgressForQuests(List<KeyValuePair<DailyQuestIdentifier, float>> data)
    {
    }

    #endregion //FoxgloveNetworkModel
}
