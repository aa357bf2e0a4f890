/*
 * Tracks timed game events on the client. A poll sends "game event user update" at most once every
 * 120 seconds of unscaled time, stores the weekly and preset-dated schedules it returns, and
 * queues any end-of-event rewards for RewardManager. Per-event player progress (fame, claimed
 * checkpoint tiers, chosen multiplier, start and end-claim timestamps) arrives through
 * OnSpecificSectionChange into PlayerEventData, which the fame, claim and board methods read.
 * GetGameEventsToShow merges both sources into one sorted list that stays cached until the next
 * poll reply clears it. Claims and multiplier changes update PlayerEventData locally before the
 * server request, and listeners learn of changes through OnPlayerEventDataUpdated and
 * OnEventDataUpdated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Brameren;
using TSFoxgloveExtensions;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.Analytics;
using Random = UnityEngine.Random;

public class GameEventFNModel : BaseFoxgloveNetworkModel
{
	private const float GAME_EVENT_CHECK_INTERVAL = 120f;

    /// <summary>
    /// Player-side progress for one event. PlayerEventData holds at most one entry per identifier,
    /// because OnSpecificSectionChange updates an existing entry before it adds a new one.
    /// </summary>
    private class PlayerGameEventData
    {
        public GameEventIdentifier identifier;
        public int fame;
        /// <summary>
        /// Tier numbers already claimed. Each section change replaces the whole array, and
        /// TryClaimCheckpointRewardForEvent grows it by one.
        /// </summary>
        public int[] fameRewardsClaimed;
        public int selectedMultiplierIndex;
        /// <summary>
        /// Count of local multiplier changes not yet echoed by the server. While it is above zero,
        /// incoming section data leaves selectedMultiplierIndex alone.
        /// </summary>
        public int multiplierLocallyChangedCounter;
        /// <summary>
        /// Server times in milliseconds since the epoch, as read by GetSecondsFromNow. They stay 0
        /// until section data supplies them, and GetGameEventsToShow skips entries whose end-claim
        /// time is still 0.
        /// </summary>
        public long startedAtServerTime;
        public long endClaimedAtServerTime;

        public PlayerGameEventData(GameEventIdentifier identifier)
        {
            this.identifier = identifier;
        }
    }

    /// <summary>
    /// Preset-dated schedule from the last poll. It is null when the poll sent JSON that failed to
    /// parse, and it is kept unchanged when the reply has no DATE_EVENTS key.
    /// </summary>
    public ServerGameEventDataContainer ActivePreSetDateEventData;
    private ServerGameEventData activeWeeklyEventData;

    /// <summary>
    /// JsonUtility leaves id at 0 when the field is absent, so an id of 0 is reported as no active
    /// weekly event.
    /// </summary>
    public ServerGameEventData ActiveWeeklyEventData
    {
        get
        {
            if (activeWeeklyEventData == null || activeWeeklyEventData.id == 0)
            {
                return null;
            }
            return activeWeeklyEventData;
        }
    }

	/// <summary>
	/// float.MinValue marks "never checked", which lets the first UpdateGameEvents call poll even
	/// when no menu is present.
	/// </summary>
	private float lastGameEventCheckTimestamp = float.MinValue;

    private List<PlayerGameEventData> PlayerEventData = new List<PlayerGameEventData>();

    /// <summary>
    /// Result of GetGameEventsToShow, rebuilt lazily. It is set to null only when a poll reply
    /// arrives.
    /// </summary>
    private List<DisplayGameEventData> cachedEventsToShow;

    public Action OnPlayerEventDataUpdated;
    public Action OnEventDataUpdated;

    public GameEventFNModel(Dataset userData)
        : base(userData)
    {
    }

    /// <summary>
    /// Meant to be called every frame; the throttling lives in UpdateGameEvents.
    /// </summary>
    public void UnityUpdate()
    {
        UpdateGameEvents();
    }

	private void UpdateGameEvents()
	{
		// After the first poll, polling continues only while a MenuGUIManager exists.
		if (
			lastGameEventCheckTimestamp != float.MinValue &&
			!SingleSceneSingleton<MenuGUIManager>.Exists)
		{
			return;
		}

		// On the first call, float.MinValue plus 120 is still float.MinValue, so this check
		// passes. Afterwards a poll needs more than 120 seconds since the last one; a poll at 10 s
		// blocks the next until unscaledTime passes 130 s.
		if (Time.unscaledTime <= lastGameEventCheckTimestamp + GAME_EVENT_CHECK_INTERVAL)
		{
			return;
		}

		// The timestamp is taken when the request is sent, not when it answers, so a slow or
		// failed request still waits the full interval.
		lastGameEventCheckTimestamp = Time.unscaledTime;

		// The request carries no arguments. Every section of the reply is optional and is handled
		// on its own.
		UserData.Execute("game event user update", delegate(Json json)
		{
		}, delegate(string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
		{
			// Each section prepends its text, so the final log lists WEEKLY_EVENT, then
			// DATE_EVENTS, then END_EVENT_REWARDS.
			string debugLog = string.Empty;

            // END_EVENT_REWARDS
            string endEventJson;
            if (recv.TryGetValue("END_EVENT_REWARDS", out endEventJson))
            {
                try
                {
                    debugLog = $"END_EVENT_REWARDS received {endEventJson}\t{debugLog}";
                    ServerGameEventEndedRewardsContainer endEventRewards = JsonUtility.FromJson<ServerGameEventEndedRewardsContainer>(endEventJson);
                    // The rewards go through a coroutine on MetaGame because RewardManager may not
                    // exist yet.
                    SingleSceneSingleton<MetaGame>.Instance.StartCoroutine(CreateLocalEndGameEventRewards(endEventRewards));
                }
                catch (Exception e)
                {
                    // A parse failure only logs; no coroutine is started.
                    Debug.LogError($"Got ended event but failed to parse! json = {endEventJson} and the exception msg = {e.Message}");
                }
            }

            // DATE_EVENTS
            string dateEventsJson;
            if (recv.TryGetValue("DATE_EVENTS", out dateEventsJson))
            {
                debugLog = $"DATE_EVENTS received {dateEventsJson}\t{debugLog}";
                ServerGameEventDataContainer newDateEventData;
                try
                {
                    newDateEventData = JsonUtility.FromJson<ServerGameEventDataContainer>(dateEventsJson);
                }
                catch
                {
                    // JSON that fails to parse clears the dated schedule rather than keeping the
                    // previous one.
                    newDateEventData = null;
                }
                ActivePreSetDateEventData = newDateEventData;
            }

            // WEEKLY_EVENT
            string weeklyEventsJson;
            if (recv.TryGetValue("WEEKLY_EVENT", out weeklyEventsJson))
			{
                debugLog = $"WEEKLY_EVENT received {weeklyEventsJson}\t{debugLog}";
                ServerGameEventData newWeeklyEvent;
                try
				{
                    newWeeklyEvent = JsonUtility.FromJson<ServerGameEventData>(weeklyEventsJson);
                }
				catch
				{
                    // As with dated events, a bad payload clears the weekly event.
                    newWeeklyEvent = null;
                }
                activeWeeklyEventData = newWeeklyEvent;
            }

            Debug.Log($"GAME EVENTS UPDATE LOG: {debugLog}");
            // Drops the cached display list so that the next GetGameEventsToShow rebuilds it from
            // the new schedules.
            cachedEventsToShow = null;

			if (OnEventDataUpdated != null)
			{
				OnEventDataUpdated();
			}
		});
    }

    /// <summary>
    /// Runs as a coroutine. It waits one frame at a time until RewardManager exists, prepares a
    /// reward for each valid event and sends one analytics purchase event per entry. It then shows
    /// the prepared rewards together.
    /// </summary>
    private IEnumerator CreateLocalEndGameEventRewards(ServerGameEventEndedRewardsContainer endEventRewards)
    {
        while (!SingleSceneSingleton<RewardManager>.Exists)
        {
            yield return null;
        }
        foreach (ServerGameEventEndedRewardsContainer.ServerGameEventEndedRewards reward in endEventRewards.data)
        {
            // Ids are narrowed through short to match the enum. Entries that resolve to None are
            // skipped without analytics.
            GameEventIdentifier eventId = (GameEventIdentifier)(short)reward.id;
            if (eventId == GameEventIdentifier.None)
            {
                continue;
            }
            CompleteRewardData rewards = CompleteRewardData.CreateGameEventEndedReward(eventId, reward.spurs);
            if (rewards != null)
            {
                SingleSceneSingleton<RewardManager>.Instance.PrepareReward(rewards);
            }

            // send analytics
            AnalyticsProduct product = MetaAnalytics.CreateProductFromRewards(rewards);
            MetaAnalytics.SendPurchaseEvent(true, "gameeventended", null, product);
        }
        // Called once after the loop whenever the received list is non-empty.
        if (endEventRewards.data.Count > 0)
        {
            SingleSceneSingleton<RewardManager>.Instance.ShowPreparedRewards();
        }
    }

    /// <summary>
    /// Returns the smallest positive time until start in the display list, in seconds. Events that
    /// have already started are ignored, and float.MaxValue means none is upcoming. For starts of
    /// -30, 600 and 90 seconds the result is 90.
    /// </summary>
    public float GetNextTimeUntilNextEvent()
    {
        List<DisplayGameEventData> eventsToShow = GetGameEventsToShow();
        float timeUntilStart = float.MaxValue;
        foreach (DisplayGameEventData eventData in eventsToShow)
        {
            float timeUntilGameEvent = eventData.TimeUntilStart;
            if (timeUntilGameEvent > 0 && timeUntilGameEvent < timeUntilStart)
            {
                timeUntilStart = timeUntilGameEvent;
            }
        }

        return timeUntilStart;
    }

    /// <summary>
    /// Builds, sorts and caches the display list. It adds the weekly event, then the preset-dated
    /// events, then finished events whose end-claim time lies within a day either side of now.
    /// </summary>
    public List<DisplayGameEventData> GetGameEventsToShow()
    {
        if (cachedEventsToShow != null)
        {
            return cachedEventsToShow;
        }

        List<DisplayGameEventData> gameEventsData = new List<DisplayGameEventData>();
        // Reads the schedules through MetaGame.GameEvents rather than through this instance's
        // fields directly.
        ServerGameEventData activeWeeklyEvent = MetaGame.GameEvents.ActiveWeeklyEventData;
        if (activeWeeklyEvent != null)
        {
            DisplayGameEventData data = new DisplayGameEventData
            {
                id = (GameEventIdentifier)(short)activeWeeklyEvent.id,
                timestampStart = activeWeeklyEvent.start,
                timestampEnd = activeWeeklyEvent.end,
                battleType = BattleType.Weekly
            };
            gameEventsData.Add(data);
        }

        // Shared counter. Dated events take Date1, Date2 and Date3 in order, and player records of
        // dated events continue the same sequence. From the fourth slot on, BattleTypeIntToDate
        // returns (BattleType)0.
        int dateIndex = 0;
        ServerGameEventDataContainer preSetDateEvent = MetaGame.GameEvents.ActivePreSetDateEventData;
        if (preSetDateEvent != null && preSetDateEvent.data != null)
        {
            foreach (ServerGameEventData dateEvent in preSetDateEvent.data)
            {
                DisplayGameEventData data = new DisplayGameEventData
                {
                    id = (GameEventIdentifier)(short)dateEvent.id,
                    timestampStart = dateEvent.start,
                    timestampEnd = dateEvent.end,
                    battleType = BattleTypeIntToDate(dateIndex++)
                };
                gameEventsData.Add(data);
            }
        }

        foreach (PlayerGameEventData item in PlayerEventData)
        {
            // Records without an end-claim timestamp are not listed from player data.
            if (item.endClaimedAtServerTime == 0)
            {
                continue;
            }

            float secondsFromNow = GetSecondsFromNow(item.endClaimedAtServerTime);
            // Keeps records whose end-claim time lies within one day before or after now. One from
            // 20 hours ago is kept; one from 30 hours ago is dropped.
            if (Mathf.Abs(secondsFromNow) > TimeHelper.SECONDS_IN_A_DAY)
            {
                continue;
            }

            GameEventType eventType = DataManager.GameEventModel.GetEventType(item.identifier);
            // Event types other than Weekly and Date fall back to (BattleType)0.
            BattleType battleType = (BattleType)0;
            if (eventType == GameEventType.Weekly)
            {
                battleType = BattleType.Weekly;
            }
            else if (eventType == GameEventType.Date)
            {
                battleType = BattleTypeIntToDate(dateIndex++);
            }

            DisplayGameEventData data = new DisplayGameEventData
            {
                id = item.identifier,
                timestampStart = item.startedAtServerTime,
                timestampEnd = item.endClaimedAtServerTime,
                battleType = battleType
            };
            gameEventsData.Add(data);
        }

        // The order comes from DisplayGameEventData.CompareTo.
        gameEventsData.Sort();

        cachedEventsToShow = gameEventsData;

        return cachedEventsToShow;
    }

    /// <summary>
    /// Started events (timeUntilStart at or below 0) are always shown. Otherwise the start must
    /// fall within a per-type number of hours taken from the settings; a setting of 6 hours allows
    /// starts up to 21600 seconds away.
    /// </summary>
    public bool CanShowEventDetails(float timeUntilStart, GameEventType eventType)
    {
        if (timeUntilStart <= 0)
        {
            return true;
        }

        float hoursToShowEvents;
        if (eventType == GameEventType.Weekly)
        {
            DataManager.SettingsModel.TryGetValue(SettingsIdentifier.SHOW_WEEKLY_EVENT_HOURS, out hoursToShowEvents);
        }
        else if (eventType == GameEventType.Date)
        {
            DataManager.SettingsModel.TryGetValue(SettingsIdentifier.SHOW_DATED_EVENT_HOURS, out hoursToShowEvents);
        }
        else
        {
            // Other types use float.MaxValue. Multiplied by 3600 it overflows to infinity, so any
            // start time passes.
            hoursToShowEvents = float.MaxValue;
        }

        float timeToCompare = (hoursToShowEvents * 60) * 60;
        if (timeUntilStart <= timeToCompare)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Maps a running index to a dated battle slot. Indices outside 0 to 2 give (BattleType)0.
    /// </summary>
    private static BattleType BattleTypeIntToDate(int dateIndex)
    {
        switch (dateIndex)
        {
            case 0:
                return BattleType.Date1;
            case 1:
                return BattleType.Date2;
            case 2:
                return BattleType.Date3;
            default:
                return (BattleType)0;
        }
    }

    /// <summary>
    /// Runs local checks in order. With no checkpoint reward it returns silently with no callback;
    /// an already claimed tier or too little fame shows a popup and returns with no callback. Only
    /// then is the tier marked claimed locally and the server asked. The callback receives the
    /// success flag and the strongbox JSON string, or null.
    /// </summary>
    public void TryClaimCheckpointRewardForEvent(GameEventIdentifier eventId, FameBoardIdentifier boardId, Action<bool, object> callback)
    {
        FameBoardRecord fameTierRecord = DataManager.FameBoardModel.GetRecord(boardId);

        if (!fameTierRecord.HasCheckpointReward())
        {
            return;
        }

        if (HasClaimedCheckpointReward(eventId, fameTierRecord.tier))
        {
            TSPopup.PushOkButtonMessageLocalized(
                BPPopupPriority.Normal,
                "popup_event_fame_alreadyclaimed_title",
                string.Empty,
                null);
            return;
        }

        int currentFame = GetCurrentFameFromEvent(eventId);
        if (currentFame < fameTierRecord.famePoints)
        {
            TSPopup.PushOkButtonMessageLocalized(
                BPPopupPriority.Normal,
                "popup_event_fame_nofame_title",
                "popup_event_fame_nofame_message",
                null);
            return;
        }

        // Locally update the fame tier (for responsiveness)
        PlayerGameEventData gameEvent = PlayerEventData.Find(ge => ge.identifier == eventId);
        int[] locallyUpdatedfameTiersClaimed = new int[gameEvent.fameRewardsClaimed.Length + 1];
        for (int i = 0; i < gameEvent.fameRewardsClaimed.Length; i++)
        {
            locallyUpdatedfameTiersClaimed[i] = gameEvent.fameRewardsClaimed[i];
        }
        locallyUpdatedfameTiersClaimed[locallyUpdatedfameTiersClaimed.Length - 1] = fameTierRecord.tier;
        gameEvent.fameRewardsClaimed = locallyUpdatedfameTiersClaimed;

        if (OnPlayerEventDataUpdated != null)
        {
            OnPlayerEventDataUpdated();
        }

        // The overlay count is raised here and lowered in the reply handler before the callback
        // runs.
        MasterOverlay.Inc();
        UserData.Execute("game event claim reward", delegate(Json json)
        {
            json.Name("eventIndex").Value((long)(short)eventId);
            json.Name("tierIndex").Value((long)fameTierRecord.tier);
        }, delegate(string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
        {
            // Success needs no error and none of the four rejection keys present in the reply.
            bool operationSuccess = error == null;
            int invalidEventValue;
            if (recv.TryGetValue("INVALID_EVENT", out invalidEventValue))
            {
                operationSuccess = false;
            }

            int alreadyRewardedEventValue;
            if (recv.TryGetValue("ALREADY_REWARDED", out alreadyRewardedEventValue))
            {
                operationSuccess = false;
            }

            int notEnoughFameValue;
            if (recv.TryGetValue("NOT_ENOUGH_FAME", out notEnoughFameValue))
            {
                operationSuccess = false;
            }

            int noRewardValue;
            if (recv.TryGetValue("NO_REWARD", out noRewardValue))
            {
                operationSuccess = false;
            }

			// At most one popup is shown; the keys are checked in this priority order for a value
			// of 1.
			if (invalidEventValue == 1)
			{
				TSPopup.PushOkButtonMessageLocalized(
                    BPPopupPriority.Normal,
					"popup_genericerror_title",
					"popup_genericerror_message",
					null);
			}
			else if (alreadyRewardedEventValue == 1)
			{
				TSPopup.PushOkButtonMessageLocalized(
                    BPPopupPriority.Normal,
					"popup_event_fame_alreadyclaimed_title",
					"popup_event_fame_alreadyclaimed_message",
					null);
			}
			else if (notEnoughFameValue == 1)
			{
				TSPopup.PushOkButtonMessageLocalized(
                    BPPopupPriority.Normal,
					"popup_event_fame_nofame_title",
					"popup_event_fame_nofame_message",
					null);
			}
			else if (noRewardValue == 1)
			{
				TSPopup.PushOkButtonMessageLocalized(
                    BPPopupPriority.Normal,
					"popup_genericerror_title",
					"popup_genericerror_message",
					null);
			}

            // The strongbox payload is passed on as the raw string, typed as object, and only when
            // it is non-empty.
            object strongboxDataJson = null;
            string strongboxStr;
            if (recv.TryGetValue("CHECKPOINT_REWARD_STRONGBOX", out strongboxStr) && !string.IsNullOrEmpty(strongboxStr))
            {
                strongboxDataJson = strongboxStr;
            }

            MasterOverlay.Desc();
            if (callback != null)
            {
                callback(operationSuccess, strongboxDataJson);
            }
        });
    }

    /// <summary>
    /// Returns 0 when the player has no record for the event.
    /// </summary>
    public int GetSelectedGameEventMultiplier(GameEventIdentifier identifier)
    {
        PlayerGameEventData gameEvent = PlayerEventData.Find(ge => ge.identifier == identifier);
        if (gameEvent == null)
        {
            return 0;
        }

        return gameEvent.selectedMultiplierIndex;
    }

    /// <summary>
    /// Applies the choice locally first. Unknown events and unchanged values send nothing.
    /// </summary>
    public void SetSelectedGameEventMultiplier(GameEventIdentifier identifier, int multiplier)
    {
        PlayerGameEventData gameEvent = PlayerEventData.Find(ge => ge.identifier == identifier);
        if (gameEvent == null)
        {
            return;
        }

        if (gameEvent.selectedMultiplierIndex == multiplier)
        {
            return;
        }

        // Locally update the event multiplier (for responsiveness)
        gameEvent.selectedMultiplierIndex = multiplier;
        // Each local change makes the next incoming section change skip the multiplier field. Two
        // quick changes set the counter to 2, so the server's next two updates leave the local
        // value alone and the third applies the server's value.
        gameEvent.multiplierLocallyChangedCounter++;

        UserData.Execute("game event select multiplier", delegate(Json json)
        {
            json.Name("eventIndex").Value((long)(short)identifier);
            json.Name("eventMultiplier").Value(multiplier);
        }, delegate(string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
        {
        });
    }

    /// <summary>
    /// The reply handler notifies listeners whether or not the request failed.
    /// </summary>
    public void DeveloperGiveFameForEvent(GameEventIdentifier eventId, int amount)
    {
        UserData.Execute("develop give fame", delegate(Json json)
        {
            json.Name("eventIndex").Value((long)(short)eventId);
            json.Name("amount").Value(amount);
        }, delegate(string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
        {
            if (OnPlayerEventDataUpdated != null)
            {
                OnPlayerEventDataUpdated();
            }
        });
    }

    /// <summary>
    /// Any type other than Date, Weekly included, uses the weekly rank requirement from settings.
    /// </summary>
    public bool MeetsRankRequirementToPlayEventType(GameEventType eventType, out int rankRequired)
    {
        int playerRank = SingleSceneSingleton<PlayerProfile>.Instance.Level.value;
        switch (eventType)
        {
            case GameEventType.Weekly:
            default:
                DataManager.SettingsModel.TryGetValue(SettingsIdentifier.RANK_REQUIREMENT_WEEKLY_EVENT, out rankRequired);
                break;
            case GameEventType.Date:
                DataManager.SettingsModel.TryGetValue(SettingsIdentifier.RANK_REQUIREMENT_DATED_EVENT, out rankRequired);
                break;
        }

        return playerRank >= rankRequired;
    }

    /// <summary>
    /// On success both outputs are null. On failure they hold localization keys for the
    /// class-locked popup.
    /// </summary>
    public bool MeetsClassRequirementToPlayEvent(GameEventIdentifier gameEventIdentifier, out string classErrorTitle, out string classErrorMessage)
    {
        MatchRulesIdentifier matchRulesId = DataManager.GameEventModel.GetMatchRules(gameEventIdentifier);
        PlayerClassIdentifier[] classesAllowed = DataManager.MatchRulesModel.GetAllowedClasses(matchRulesId);
        PlayerClassIdentifier currentClass = MetaGame.CharacterCards.LeaderClassSelected.value;

        for (int i = 0; i < classesAllowed.Length; i++)
        {
            if (classesAllowed[i] == currentClass)
            {
                classErrorTitle = null;
                classErrorMessage = null;
                return true;
            }
        }

        classErrorTitle = "popup_event_start_classlocked_title";
        classErrorMessage = "popup_event_start_classlocked_message";
        return false;
    }

    /// <summary>
    /// Present and Modified create or update the event record, Deleted removes it, and Finish only
    /// notifies. A non-numeric section id is ignored for Present, Modified and Deleted.
    /// </summary>
    public override void OnSpecificSectionChange(SectionChange change, DataSection ds)
    {
        if (change == SectionChange.Present || change == SectionChange.Modified)
        {
            int id;
            if (!int.TryParse(ds.id, out id))
            {
                return;
            }

            int fame, selectedGameEventMultiplier;
            List<int> fameRewardsClaimed = new List<int>();
            // Missing fame and multiplier fields default to 0.
            ds.Get("fame", out fame, 0);
            ds.Get("fame_rewards_claimed", fameRewardsClaimed);
            ds.Get("gameeventmultiplier_selected", out selectedGameEventMultiplier, 0);

            // The section id is narrowed through short to the enum, matching how ids are sent to
            // the server.
            GameEventIdentifier eventId = (GameEventIdentifier)(short)id;
            int existingIndex = PlayerEventData.FindIndex(ge => ge.identifier == eventId);
            if (existingIndex == -1)
            {
                PlayerEventData.Add(new PlayerGameEventData(eventId));
                existingIndex = PlayerEventData.Count - 1;
            }
            PlayerEventData[existingIndex].fame = fame;
            PlayerEventData[existingIndex].fameRewardsClaimed = fameRewardsClaimed.ToArray();
            // While local multiplier changes are pending, each incoming change uses one of them
            // up. The server value is applied once the counter reaches 0.
            if (PlayerEventData[existingIndex].multiplierLocallyChangedCounter <= 0)
            {
                PlayerEventData[existingIndex].selectedMultiplierIndex = selectedGameEventMultiplier;
                PlayerEventData[existingIndex].multiplierLocallyChangedCounter = 0;
            }
            else
            {
                PlayerEventData[existingIndex].multiplierLocallyChangedCounter--;
            }
            
            string timestampStr;
            ds.Get("event_start_timestamp", out timestampStr, null);
            // Timestamps overwrite only when present, so earlier values survive updates that omit
            // them. long.Parse throws on non-numeric text.
            if (!string.IsNullOrEmpty(timestampStr))
            {
                PlayerEventData[existingIndex].startedAtServerTime = long.Parse(timestampStr);
            }
            ds.Get("end_rewards_claimed_timestamp", out timestampStr, null);
            if (!string.IsNullOrEmpty(timestampStr))
            {
                PlayerEventData[existingIndex].endClaimedAtServerTime = long.Parse(timestampStr);
            }

            if (OnPlayerEventDataUpdated != null)
            {
                OnPlayerEventDataUpdated();
            }
        }
        else if (change == SectionChange.Deleted)
        {
            int id;
            if (!int.TryParse(ds.id, out id))
            {
                return;
            }

            GameEventIdentifier eventId = (GameEventIdentifier)(short)id;
            int existingIndex = PlayerEventData.FindIndex(ge => ge.identifier == eventId);
            if (existingIndex != -1)
            {
                PlayerEventData.RemoveAt(existingIndex);
            }

            if (OnPlayerEventDataUpdated != null)
            {
                OnPlayerEventDataUpdated();
            }
        }
		else if (change == SectionChange.Finish)
        {
            if (OnPlayerEventDataUpdated != null)
            {
                OnPlayerEventDataUpdated();
            }
        }
    }

    /// <summary>
    /// Returns 0 for events with no record.
    /// </summary>
    public int GetCurrentFameFromEvent(GameEventIdentifier identifier)
    {
        PlayerGameEventData gameEvent = PlayerEventData.Find(ge => ge.identifier == identifier);
        int currentFame = gameEvent != null ? gameEvent.fame : 0;
        return currentFame;
    }

    /// <summary>
    /// Linear search of the claimed tiers. Returns false when there is no record.
    /// </summary>
    public bool HasClaimedCheckpointReward(GameEventIdentifier gameEventId, int tier)
    {
        PlayerGameEventData gameEvent = PlayerEventData.Find(ge => ge.identifier == gameEventId);
        if (gameEvent == null)
        {
            return false;
        }

        int[] claimedTiers = gameEvent.fameRewardsClaimed;
        for (int i = 0; i < claimedTiers.Length; i++)
        {
            if (claimedTiers[i] == tier)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts checkpoint tiers the player has reached but not claimed. With fame 250 and checkpoint
    /// tiers at 100 (claimed), 200 and 300, the result is 1.
    /// </summary>
    public int GetUnclaimedRewardsCountFromEvent(GameEventIdentifier identifier)
    {
        PlayerGameEventData gameEvent = PlayerEventData.Find(ge => ge.identifier == identifier);
        string boardName = DataManager.GameEventModel.GetFameBoardName(identifier);
        List<FameBoardRecord> fameTiers = DataManager.FameBoardModel.GetTierListForBoard(boardName);
        int currentFame = gameEvent != null ? gameEvent.fame : 0;
        int[] claimedFameTiers = gameEvent != null ? gameEvent.fameRewardsClaimed : new int[0];

        int numTiersToClaim = 0;
        foreach (FameBoardRecord fameTierRecord in fameTiers)
        {
            if (!fameTierRecord.HasCheckpointReward())
            {
                continue;
            }

            if (fameTierRecord.famePoints > currentFame)
            {
                continue;
            }

            bool alreadyClaimed = false;
            foreach (int claimedTier in claimedFameTiers)
            {
                if (fameTierRecord.tier == claimedTier)
                {
                    alreadyClaimed = true;
                    break;
                }
            }

            if (!alreadyClaimed)
            {
                numTiersToClaim++;
            }
        }

        return numTiersToClaim;
    }

    /// <summary>
    /// Walks the board's tiers in list order. The last record reached (famePoints at or below fame)
    /// becomes the current tier, and the record after it the next tier, or the same tier when it is
    /// last. totalSpurs is that record's spurs value, not a sum. firstUnclaimedRewardTier is the
    /// lowest reached checkpoint tier not yet claimed, or -1.
    /// </summary>
    public PlayerFameBoardTierData CreateBoardDataFromEvent(GameEventIdentifier identifier)
    {
        PlayerGameEventData gameEvent = PlayerEventData.Find(ge => ge.identifier == identifier);
        string boardName = DataManager.GameEventModel.GetFameBoardName(identifier);
        List<FameBoardRecord> fameTiers = DataManager.FameBoardModel.GetTierListForBoard(boardName);
        int currentFame = gameEvent != null ? gameEvent.fame : 0;
        int[] claimedFameTiers = gameEvent != null ? gameEvent.fameRewardsClaimed : new int[0];

        int totalSpurs = 0;
        int currentTier = 0;
        int currentTierFame = 0;
        int nextTier = 0;
        int nextTierFame = 0;
        int firstUnclaimedRewardTier = -1;
        for (int i = 0; i < fameTiers.Count; i++)
        {
            FameBoardRecord fameTierRecord = fameTiers[i];
            if (fameTierRecord.famePoints <= currentFame)
            {
                totalSpurs = fameTierRecord.spurs;
                currentTier = fameTierRecord.tier;
                currentTierFame = fameTierRecord.famePoints;
                if (i < fameTiers.Count - 1)
                {
                    nextTier = fameTiers[i + 1].tier;
                    nextTierFame = fameTiers[i + 1].famePoints;
                }
                else
                {
                    nextTier = currentTier;
                    nextTierFame = currentTierFame;
                }
            }

            // A record is checked here only when it has just become currentTier, which in effect
            // limits the check to reached tiers.
            if (!fameTierRecord.HasCheckpointReward() ||
                currentTier != fameTierRecord.tier)
            {
                continue;
            }

            bool hasClaimedTier = false;
            for (int j = 0; j < claimedFameTiers.Length; j++)
            {
                if (currentTier == claimedFameTiers[j])
                {
                    hasClaimedTier = true;
                    break;
                }
            }

            if (!hasClaimedTier)
            {
                // For example, with fame 250 and tiers 1 (100, checkpoint, claimed), 2 (200,
                // checkpoint) and 3 (300), the current tier is 2, the next is 3 and the first
                // unclaimed is 2.
                if (firstUnclaimedRewardTier == -1 || firstUnclaimedRewardTier > currentTier)
                {
                    firstUnclaimedRewardTier = currentTier;
                }
            }
        }

        PlayerFameBoardTierData playerData = new PlayerFameBoardTierData
        {
            identifier = identifier,
            totalFame = currentFame,
            totalSpurs = totalSpurs,
            currentTierLevel = currentTier,
            nextTierLevel = nextTier,
            currentTierFame = currentTierFame,
            nextTierFame = nextTierFame,
            checkpointRewardClaimedTiers = claimedFameTiers,
            firstUnclaimedRewardTier = firstUnclaimedRewardTier
        };
        return playerData;
    }

    public float GetTimeUntilEventStart(ServerGameEventData gameEvent)
    {
        long startTimestamp = gameEvent.start;
        return GetSecondsFromNow(startTimestamp);
    }

    public float GetTimeUntilEventEnd(ServerGameEventData gameEvent)
    {
        long endTimestamp = gameEvent.end;
        return GetSecondsFromNow(endTimestamp);
    }

    /// <summary>
    /// Timestamps are milliseconds since the epoch. Positive results lie in the future and negative
    /// ones in the past; a timestamp 90000 ms after now gives 90.
    /// </summary>
    public float GetSecondsFromNow(long timestamp)
    {
        DateTime timestampDT = TimeHelper.MillisecondsSinceEpochToUTCTime(timestamp);
        DateTime nowDT = TimeHelper.nowDT;
        float timeUntil = (float)(timestampDT - nowDT).TotalSeconds;
        return timeUntil;
    }
}

[Serializable]
public class ServerGameEventDataContainer
{
    public ServerGameEventData[] data;
}

[Serializable]
public class ServerGameEventData
{
    public int id;
    public long start;
    public long end;
}

/// <summary>
/// Display row for one event. TimeUntilStart and TimeUntilEnd are recomputed from the clock on
/// every read.
/// </summary>
public class DisplayGameEventData : IComparable<DisplayGameEventData>
{
    public GameEventIdentifier id;
    public long timestampStart;
    public long timestampEnd;
    public BattleType battleType;

    public bool ShowEventDetails
    {
        get
        {
            // Any battle type other than Weekly, (BattleType)0 included, uses the dated-event
            // rule.
            return battleType == BattleType.Weekly ?
                MetaGame.GameEvents.CanShowEventDetails(TimeUntilStart, GameEventType.Weekly) :
                MetaGame.GameEvents.CanShowEventDetails(TimeUntilStart, GameEventType.Date);
        }
    }
    public float TimeUntilStart
    {
        get { return MetaGame.GameEvents.GetSecondsFromNow(timestampStart); }
    }

    public float TimeUntilEnd
    {
        get { return MetaGame.GameEvents.GetSecondsFromNow(timestampEnd); }
    }

    /// <summary>
    /// Sorts by battle type enum value ascending, then by later start first, then by later end
    /// first.
    /// </summary>
    public int CompareTo(DisplayGameEventData other)
    {
        if (battleType != other.battleType)
        {
            return battleType.CompareTo(other.battleType);
        }

        if (other.timestampStart != timestampStart)
        {
            return other.timestampStart.CompareTo(timestampStart);
        }

        return other.timestampEnd.CompareTo(timestampEnd);
    }
}

[Serializable]
public class ServerGameEventEndedRewardsContainer
{
    [Serializable]
    public class ServerGameEventEndedRewards
    {
        public int id;
        public int spurs;
    }
    /// <summary>
    /// Each entry pairs an event id with a spurs amount passed to
    /// CompleteRewardData.CreateGameEventEndedReward.
    /// </summary>
    public List<ServerGameEventEndedRewards> data;
}

/// <summary>
/// Snapshot built by CreateBoardDataFromEvent. firstUnclaimedRewardTier is -1 when no reached
/// checkpoint tier is unclaimed.
/// </summary>
public class PlayerFameBoardTierData
{
    public GameEventIdentifier identifier;
    public int totalFame;
    public int totalSpurs;
    public int currentTierLevel;
    public int nextTierLevel;
    public int currentTierFame;
    public int nextTierFame;
    public int[] checkpointRewardClaimedTiers;
    public int firstUnclaimedRewardTier;
}
