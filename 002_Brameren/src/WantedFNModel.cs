/*
 * Tracks the player's wanted state from the profile section: bounty, kill streak and the time the
 * state began. Wanted status is derived from the streak through a change handler rather than read
 * from the dataset. Multiplier and expiry lookups combine these values with server settings, and
 * two helpers let the tutorial fake or clear the wanted state locally.
 */
using Brameren;
using System;
using System.Collections.Generic;

/**
 * Handles the current Wanted Streak / info
 */
public class WantedFNModel : BaseFoxgloveNetworkModel
{
    public EventVariable<WantedFNModel, int> WantedBounty;
    public EventVariable<WantedFNModel, int> WantedStreak;
    public EventVariable<WantedFNModel, bool> WantedStatus;
    /// <summary>
    /// Holds DateTime ticks, as GetWantedTimeLeftInSeconds builds a DateTime from it.
    /// </summary>
    public EventVariable<WantedFNModel, long> WantedTimestamp;
    public WantedFNModel(Dataset userData) : base(userData)
    {
        WantedStatus = new EventVariable<WantedFNModel, bool>(this, false);
        WantedBounty = new EventVariable<WantedFNModel, int>(this, 0);
        WantedStreak = new EventVariable<WantedFNModel, int>(this, 0);
        WantedTimestamp = new EventVariable<WantedFNModel, long>(this, 0);
        // Keeps WantedStatus following the streak whenever the streak changes.
        WantedStreak.onValueChangeImmediate += OnValueChanged_WantedStreak;
    }

    private void OnValueChanged_WantedStreak(WantedFNModel source, int oldValue, int newValue)
    {
        // A streak of 3 or more means wanted: 2 gives false, 3 gives true.
        WantedStatus.value = newValue >= 3;
    }

    public override void OnProfileChanged(DataSection ds)
    {
        int val;
        ds.Get("wanted_bounty", out val, 0);
        WantedBounty.value = val;
        ds.Get("wanted_streak", out val, 0);
        // Setting the streak also updates WantedStatus through the handler above.
        WantedStreak.value = val;

        long stamp;
        ds.Get("wanted_timestamp", out stamp, 0);
        // Server time is converted to the client form that GetWantedTimeLeftInSeconds reads as
        // ticks.
        WantedTimestamp.value = PlayerProfile.ServerToClientDate(stamp);
    }

    public void OnKilledOtherWantedPlayer(long killerUID, long gotKilledUID, float bountyReward)
    {
        long localPlayer = SingleSceneSingleton<PlayerProfile>.Instance.UID;

        // Only the killer's client records the reward.
        if (localPlayer != killerUID)
            return;

        // Floors the bounty: 12.9 sends 12 gold, while 0.7 floors to 0 and sends nothing.
        int roundedReward = UnityEngine.Mathf.FloorToInt(bountyReward);
        if (roundedReward > 0)
        {
            AnalyticsProduct gotGold = new AnalyticsProduct();
            gotGold.AddVirtualCurrency(BPCurrencyType.Gold, roundedReward);
            MetaAnalytics.SendPurchaseEvent(true, "killedwantedplayer", null, gotGold);
        }
    }

    public void CheckWantedStreakExpired()
    {
        // Sends an empty request and ignores the reply.
        UserData.Execute(
            "wanted player check expiration",
            delegate (Json json)
            {
            },
            delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes)
            {
            }
        );
    }

    public float GetWantedMultiplierForStreak(int wantedStreak)
    {
        int killThreshold = DataManager.SettingsModel.GetKillsToBecomeWanted();
        // Below the settings threshold no bonus applies.
        if (wantedStreak < killThreshold)
        {
            return 1f;
        }

        // Wanted streak great enough to determine multiplier.
        int[] wantedKills = GetWantedKillsArray();
        float[] wantedMultipliers = GetWantedMultipliersArray();

        // Either setting missing also means no bonus.
        if (wantedKills == null || wantedMultipliers == null)
        {
            return 1f;
        }

        var multiplierIndex = 0;
        // Counts thresholds the streak exceeds, never past the last: with kills 3,5,10 and
        // multipliers 1.5,2,3, streak 5 gives index 1 (2x) and streak 6 or 50 gives index 2 (3x).
        for (var index = 0; index < (wantedKills.Length - 1); index++)
        {
            if (wantedStreak > wantedKills[index])
            {
                multiplierIndex += 1;
            }
            else
            {
                break;
            }
        }

        // Guards against a multipliers list shorter than the thresholds list by falling back to 1.
        if (multiplierIndex >= wantedMultipliers.Length)
        {
            UnityEngine.Debug.LogError("ERROR: KILLS ARRAY LARGER THAN MULTIPLIERS ARRAY");
            return 1f;
        }

        return wantedMultipliers[multiplierIndex];
    }

    public float GetActiveWantedMultiplier()
    {
        // Not wanted means 1 regardless of streak.
        bool isWanted = WantedStatus.value;
        if (!isWanted)
        {
            return 1f;
        }

        return GetWantedMultiplierForStreak(WantedStreak.value);
    }
    
    private int[] GetWantedKillsArray()
    {
        string wantedKillsString;
        if (!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.WantedKillThresholds, out wantedKillsString))
        {
            return null;
        }
        // Thresholds come from a comma-separated setting such as 3,5,10.
        return DataManager.SettingsModel.CommaSeparatedToInt(wantedKillsString);
    }

    private float[] GetWantedMultipliersArray()
    {
        string wantedMultipliersString;
        if (!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.WantedKillMultipliers, out wantedMultipliersString))
        {
            return null;
        }
        return DataManager.SettingsModel.CommaSeperatedToFloat(wantedMultipliersString);
    }

    public float GetWantedTimeLeftInSeconds()
    {
        long expirationInSeconds;
        // Returns -1 when the expiry setting is absent; a negative result also appears once the
        // wanted period has passed.
        if (!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.WantedPlayerExpiration, out expirationInSeconds))
        {
            return -1;
        }

        var wantedTimestamp = MetaGame.Wanted.WantedTimestamp.value;
        var dtWantedTimestamp = new DateTime(wantedTimestamp);
        var dtNow = TimeHelper.nowDT;
        // Expiry is start plus the configured seconds: started 100 s ago with 600 s allowed leaves
        // 500.
        var dtExpiration = dtWantedTimestamp.AddSeconds(expirationInSeconds);
        var timespan = dtExpiration - dtNow;

        var expirationSecondsRemaining = (float)timespan.TotalSeconds;
        return expirationSecondsRemaining;
    }

    public void TutorialForceWanted()
    {
        // Forces a streak of 3, the wanted boundary, and stamps the start with local time ticks;
        // nothing is sent to the server.
        WantedStreak.value = 3;
        WantedStatus.value = true;
        WantedTimestamp.value = TimeHelper.nowLocalDT.Ticks;
    }

    public void TutorialForceResetWanted()
    {
        // Clears the streak and status locally; the server is not told.
        WantedStreak.value = 0;
        WantedStatus.value = false;
        WantedTimestamp.value = TimeHelper.nowLocalDT.Ticks;
    }
}
