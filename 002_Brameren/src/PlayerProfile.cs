using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Brameren;
using System.Linq;
using TSFoxgloveExtensions;
using Debug = Brameren.Debug;

/// <summary>
/// Serializable so Unity shows and fills it in the inspector.
/// </summary>
[System.Serializable] //so they don't appear to be null in the inspector
public class WarBoxData
{
    public int index;                   // index in the data section array (may not be the same as the boxIndex if above max?)
    public long availableAtTimestamp;
    /// <summary>
    /// int.MinValue marks a threshold not yet set.
    /// </summary>
    public int score = int.MinValue;    // score threshold for this box

    public WarBoxData() { } // used when zero filling
}

public struct ABTestBucket
{
    public string key;
    public string value;   // this value includes a version number so we re-trigger test when changed

    public ABTestBucket(string key, string value)
    {
        this.key = key;
        this.value = value;
    }
}

public class PlayerProfile : SingleSceneSingleton<PlayerProfile>
{
    private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    [SerializeField]
    private Dataset UserData;

    [ReadOnly]
    [SerializeField]
    private bool isReady;

    public EventVariable<PlayerProfile, string> Nick;
    public EventVariable<PlayerProfile, int> NickChangesMade;

    public EventVariable<PlayerProfile, TownTiersIdentifier> TownTierSelected;
    public EventVariable<PlayerProfile, int> BattleViewIndexSelected;

    public EventVariable<PlayerProfile, long> Gold;
    public EventVariable<PlayerProfile, long> Stars;
    public EventVariable<PlayerProfile, long> Spurs;

    public long UID;
    public EventVariable<PlayerProfile, int> XP;
    public EventVariable<PlayerProfile, int> Level;
    public EventVariable<PlayerProfile, int> Timezone;

    public bool ViewedTMHCrossPromo1 { get; private set; }
    public bool ViewedTMHCrossPromo2 { get; private set; }

    public int GoldLifetime { get; private set; }
    public int StarsLifetime { get; private set; }
    public int SpursLifetime { get; private set; }

    public int GoldSpent { get; private set; }
    public int StarsSpent { get; private set; }
    public int SpursSpent { get; private set; }

    public int MatchesPlayed { get; private set; }
    public int LastSignInVer { get; private set; }
    public int SessionCount { get; private set; }

    public List<ABTestBucket> abTestBuckets { get; private set; }

    public GameTipIdentifier LastCompletedFixedGameTip { get; set; }

    public DateTime StarterBundleStartedTimestamp { get; private set; }    

    public bool IsReady => isReady;


    private GalraTix.SceneInitializer sceneInitializer;

    protected override void Awake()
    {
        base.SetInstance(this);

        this.Nick = new EventVariable<PlayerProfile, string>(this, "Player Name");
        this.NickChangesMade = new EventVariable<PlayerProfile, int>(this, 0);
        this.TownTierSelected = new EventVariable<PlayerProfile, TownTiersIdentifier>(this, TownTiersIdentifier.CopperCreek);
        this.BattleViewIndexSelected = new EventVariable<PlayerProfile, int>(this, 0);
        this.Gold = new EventVariable<PlayerProfile, long>(this, 0);
        this.Stars = new EventVariable<PlayerProfile, long>(this, 0);
        this.Spurs = new EventVariable<PlayerProfile, long>(this, 0);
        this.XP = new EventVariable<PlayerProfile, int>(this, 0);
        this.Level = new EventVariable<PlayerProfile, int>(this, 0);
        this.Timezone = new EventVariable<PlayerProfile, int>(this, 0);

        // Capacity 10 only; Count is still 0 here.
        this.abTestBuckets = new List<ABTestBucket>(10); // len 10 UGLY to talk to server :(
        // leaving empty in case testing doesn't start correctly
        // just can't be null

        for (int i = 0; i < abTestBuckets.Count; i++)
        {
            this.abTestBuckets.Add(new ABTestBucket("AB" + i, String.Empty));
        }

        // Outside the normal launch flow this object holds its scene initializer open until Start
        // has finished loading.
        if (!GalraTix.LaunchSceneScript.DidStartNormalFlow)
        {
            sceneInitializer = GalraTix.SceneInitializer.GetInitializerForObject(this.gameObject);

            if (sceneInitializer != null)
            {
                sceneInitializer.WaitForCompletion(this.name);
            }
        }

        
}

    /// <summary>
    /// Loading order: MetaGame must be ready first, then the server profile section must exist, and
    /// only then is the change listener added and the profile marked ready.
    /// </summary>
    private IEnumerator Start()
    {
        BPLoadProgressor.SetProgressForId(BPLoadProcessType.ProfileLoad, .1f);
        Debug.Log($"{nameof(PlayerProfile)}: waiting for {nameof(MetaGame)}");
        yield return MetaGame.WaitForLoaded();

        while (!MetaGame.Instance.IsReady)
            yield return null;
        
        BPLoadProgressor.SetProgressForId(BPLoadProcessType.ProfileLoad, .4f);

        Debug.Log($"{nameof(PlayerProfile)}: waiting for data from server");
        while (UserData.ready == false || UserData.GetSection("profile") == null)
            yield return null;

        // Subscribing only after the profile section exists means change handlers see a loaded
        // dataset.
        UserData.Subscribe(OnSectionChange);

        MetaGame.StrongBox.NoneToEmpty();

        Debug.Log($"{nameof(PlayerProfile)}: Ready!");
		isReady = true;

        if (!GalraTix.LaunchSceneScript.DidStartNormalFlow && sceneInitializer != null)
        {
            sceneInitializer.Complete(this.name);
        }

        BPLoadProgressor.SetProgressForId(BPLoadProcessType.ProfileLoad, 1f);

	}

    private void OnSectionChange(SectionChange change, DataSection ds)
    {
        // Typed sections go to MetaGame; tuning and stats have no type and are read here. The
        // message and Deleted branches below read ds fields without a null check, so a null
        // section there would throw.
        if (ds != null && ds.type != null)
        {
            MetaGame.OnSpecificSectionChange(change, ds);
        }
        else if (ds != null && ds.id == "tuning") //Since we don't have a type set for tuning we need to some fancy 
        {
            OnTuningChange(change, ds);
        }
        else if (ds != null && ds.id == "stats")
        {
            int value;
            ds.Get("sessionsCount", out value, 0);
            this.SessionCount = value;

            ds.Get("goldLifetime", out value, 0);
            this.GoldLifetime = value;

            ds.Get("starsLifetime", out value, 0);
            this.StarsLifetime = value;

            ds.Get("spursLifetime", out value, 0);
            this.SpursLifetime = value;

            ds.Get("goldSpent", out value, 0);
            this.GoldSpent = value;

            ds.Get("starsSpent", out value, 0);
            this.StarsSpent = value;

            ds.Get("spursSpent", out value, 0);
            this.SpursSpent = value;

            ds.Get("matchesPlayed", out value, 0);
            this.MatchesPlayed = value;
        }

        if (change == SectionChange.Modified)
        {
            if (ds.id == "profile")
            {
                OnProfileChanged(ds);
            }
            else if (ds.id == "friends")
            {
                OnFriendsChanged(ds);
            }
            else if (ds.type == "message")
            {
                OnMessageAdded(ds);
            }
        }
        else if (change == SectionChange.Deleted)
        {
            if (ds.type == "message")
            {
                OnMessageRemoved(ds);
            }
        }
        else if (change == SectionChange.Finish)
        {
            MetaGame.OnPlayerDataChangeFinished();
        }
    }

    private void OnTuningChange(SectionChange change, DataSection ds)
    {
        // Server sends buckets as a flat key, value, key, value list; a trailing unpaired item is
        // dropped by the Count - 1 bound.
        abTestBuckets.Clear();
        List<string> DataSectionABList = new List<string>();
        ds.Get("buckets", DataSectionABList);

        // Repackage the strings into ABTestBucket structs
        for (int i = 0; i < DataSectionABList.Count - 1; i += 2)
        {
            abTestBuckets.Add( new ABTestBucket(DataSectionABList[i], DataSectionABList[i+1]));
        }
    }

    private void OnFriendsChanged(DataSection ds)
    {
        MetaGame.OnFriendsChanged(ds);
    }

    private void OnProfileChanged(DataSection ds)
    {
        // Throws if the dataset id is not a number.
        this.UID = long.Parse(UserData.uniqueId);

        MetaGame.OnProfileChanged(ds);

        string nick;
        ds.Get("nick", out nick, null);
        this.Nick.value = nick;

        int nickChangesMade;
        ds.Get("nick_changes_made", out nickChangesMade, 0);
        this.NickChangesMade.value = nickChangesMade;

        string language_code;
        if (ds.Get("language_code", out language_code, null))
        {
            //If language_code came back as "default", then use the system's default language instead.
            if (language_code != "default")
                TSLocalization.Instance.LoadLocalization(language_code);
        }
        //else            ... the system default already got set at startup.  nothing to do here

        long value;
        ds.Get("gold", out value, 0L);
        this.Gold.value = value;

        ds.Get("stars", out value, 0L);
        this.Stars.value = value;

        ds.Get("spurs", out value, 0L);
        this.Spurs.value = value;

        int intValue;
        ds.Get("xp", out intValue, 0);
        this.XP.value = intValue;

        // ignore changes to these flags after the fact since they just affect CrossPromoSSquad behavior in meta
        ds.Get("tmh_crosspromo_1", out intValue, 0);
        this.ViewedTMHCrossPromo1 = (intValue == 1);
        ds.Get("tmh_crosspromo_2", out intValue, 0);
        this.ViewedTMHCrossPromo2 = (intValue == 1);


        // Read before the new level is written so the loop below can reward each level crossed.
        int oldLevel = this.Level.value; //If we're leveling up this will be the previous level.

        ds.Get("level", out intValue, 0);
        this.Level.value = intValue;

        // oldLevel 0 means the first profile load, which must not replay level-up rewards. A jump
        // of several levels grants the reward for every level in between, keyed by the level left.
        if (SingleSceneSingleton<RewardManager>.Exists && oldLevel != 0 && this.Level.value > oldLevel) // prevent onPlayerLogin from triggering a level up
        {
            for (int l = oldLevel; l < this.Level.value; l++)
            {
                CompleteRewardData leveUpRewards = DataManager.UserLevelModel.GetRewardForRankUp(l);
                SingleSceneSingleton<RewardManager>.Instance.PrepareReward(leveUpRewards);

                AnalyticsProduct product = MetaAnalytics.CreateProductFromRewards(leveUpRewards);
                MetaAnalytics.SendPurchaseEvent(
                    firstTransaction: true,
                    minigame: "rankup",
                    appStoreTransactionID: null,
                    product: product
                    );
            }

            if (TutorialStepMessenger.IsInTutorial)
            {
                //After level up reset town tiers if tutorial.  This allows the tutorial to always start on the tutorial tier.
                TownTiersIdentifier[] unlockedTowns = DataManager.UserLevelModel.GetTownTiersUnlockedOnLevel(this.Level.value);
                if (unlockedTowns.Length > 0) //Shouldn't be possible but I guess it could be possible to remove towntiers...
                {
                    // Picks the last entry of the unlock list for the new level.
                    TownTierSelected.value = unlockedTowns[unlockedTowns.Length - 1]; //Newest town tier.  Intentionally not localizing this for security from local file mods.
                    MetaGame.Instance.SelectTownTier(unlockedTowns[unlockedTowns.Length - 1], null);
                }
            }
            else
            {
                //Navigate to the latest town tier & unlocked level (but don't select it)
                TownTiersIdentifier[] unlockedTowns = DataManager.UserLevelModel.GetTownTiersUnlockedOnLevel(this.Level.value);
                if (unlockedTowns.Length > 0) //Shouldn't be possible but I guess it could be possible to remove towntiers...
                {
                    TownTiersIdentifier newTowntier = unlockedTowns[unlockedTowns.Length - 1]; //Newest town tier.  Intentionally not localizing this for security from local file mods.
                    bool appendToStartOfQueue = true;
                    // Goes to the front of the menu queue so the jump to the new town shows before
                    // other queued events.
                    Singleton<MenuViewEvents>.Instance.QueueEvent(MenuViewEventType.NavigateToTownTier, newTowntier, appendToStartOfQueue);
                }
            }
        }

        ds.Get("towntier_selected", out value, 0L);
        // 0 means unset, so the current selection is kept.
        if (value != 0) this.TownTierSelected.value = (TownTiersIdentifier)(short)value;

        ds.Get("gamemode_selected", out intValue, 0);
        if (intValue != 0) this.BattleViewIndexSelected.value = (int)intValue;

        ds.Get("timezone_cache", out intValue, 0);
        this.Timezone.value = intValue;

        ds.Get("lastSignInVer", out intValue, 0);
        this.LastSignInVer = intValue;

        ds.Get("gametip_fixedorder_id", out intValue, 0);
        this.LastCompletedFixedGameTip = (GameTipIdentifier)(short)intValue;


        // This not being initialized to 0 is okay because we check the timer before using it.
        ds.Get("starter_bundle_ts", out value, 0L);
        // Server time is milliseconds since the Unix epoch; 0 becomes 1970-01-01, which makes any
        // timer check read as already expired.
        this.StarterBundleStartedTimestamp = new System.DateTime(PlayerProfile.ServerToClientDate(value));

        Debug.Logf($"PlayerProfile updated.");
    }

    /// <summary>
    /// Converts server epoch milliseconds into DateTime ticks. Example: 1000 gives the ticks of
    /// 1970-01-01 00:00:01 UTC.
    /// </summary>
    public static long ServerToClientDate(long serverTimestamp)
    {
        return epoch.AddMilliseconds(serverTimestamp).Ticks;
    }

    private void OnMessageAdded(DataSection ds)
    {
        Debug.Log("New message received");
    }

    private void OnMessageRemoved(DataSection ds)
    {
        Debug.Log("Message removed");
    }

    private void OnPlayerDataChanged()
    {
        Debug.Log("Player data updated");
    }

    public bool CanChangeNick
    {
        get
        {
            int MAX_NICK_CHANGES;
            DataManager.SettingsModel.TryGetValue(SettingsIdentifier.MAX_NICK_CHANGES, out MAX_NICK_CHANGES);

            // A missing or zero setting still allows one change.
            if (MAX_NICK_CHANGES < 1)
                MAX_NICK_CHANGES = 1;

            return NickChangesMade.value < MAX_NICK_CHANGES;
        }
    }

}
