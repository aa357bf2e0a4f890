/*
 * Keeps the client's meta-game layer alive: it owns one feature model per game system, each built
 * over the shared UserData dataset, and forwards profile and section-change notifications from the
 * dataset to those models. Start waits one frame, subscribes to the ServerMessenger events, then
 * polls until the "profile" section exists before setting IsReady and starting a periodic
 * online-timestamp request. Messenger events only set ForcePopupState flags, and Update turns
 * those flags into popups and spinners every frame through CheckBlockingPopups, even before the
 * instance is ready. The remaining public methods send named commands through UserData.Execute and
 * turn the server reply into popups and a callback result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Brameren;
using TSFoxgloveExtensions;
using Debug = Brameren.Debug;

public class MetaGame : SingleSceneSingleton<MetaGame> {
    public ServerMessenger Messenger = null;
    /// <summary>
    /// Passed to every feature model in Awake, so it must already be assigned on the component when
    /// Awake runs; Start later polls it for the "profile" section and every server command in this
    /// class goes through it.
    /// </summary>
    public Dataset UserData = null;

    /// <summary>
    /// Becomes true only once, in Start, after the profile section has arrived; Update skips the
    /// per-frame model updates until then.
    /// </summary>
    [ReadOnly, SerializeField]
    private bool isReady = false;
    public bool IsReady {
        get { return isReady; }
    }

    private CasinoOffersFNModel casinoOffers;
    /// <summary>
    /// Each static accessor returns null when no MetaGame instance exists, so callers must check
    /// for null unless they run while the instance is alive.
    /// </summary>
    public static CasinoOffersFNModel CasinoOffers {
        get { return SingleSceneSingleton<MetaGame>.Exists ? SingleSceneSingleton<MetaGame>.Instance.casinoOffers : null; }
    }

    private CharacterCardsFNModel characterCards;
    public static CharacterCardsFNModel CharacterCards {
        get { return SingleSceneSingleton<MetaGame>.Exists ? SingleSceneSingleton<MetaGame>.Instance.characterCards : null; }
    }

    private DailyQuestsFNModel dailyQuests;
    public static DailyQuestsFNModel DailyQuests {
        get { return SingleSceneSingleton<MetaGame>.Exists ? SingleSceneSingleton<MetaGame>.Instance.dailyQuests : null; }
    }

    private FriendsFNModel friends;
    public static FriendsFNModel Friends {
        get { return SingleSceneSingleton<MetaGame>.Exists ? SingleSceneSingleton<MetaGame>.Instance.friends : null; }
    }

    private GameEventFNModel gameEvents;
    public static GameEventFNModel GameEvents {
        get { return SingleSceneSingleton<MetaGame>.Exists ? SingleSceneSingleton<MetaGame>.Instance.gameEvents : null; }
    }

    private GearFNModel gears;
    public static GearFNModel Gears {
        get { return SingleSceneSingleton<MetaGame>.Exists ? SingleSceneSingleton<MetaGame>.Instance.gears : null; }
    }

    private MatchEarningsFNModel matchEarnings;
    public static MatchEarningsFNModel MatchEarnings {
        get { return SingleSceneSingleton<MetaGame>.Exists ? SingleSceneSingleton<MetaGame>.Instance.matchEarnings : null; }
    }

    private PokerCardsFNModel pokerCards;
    public static PokerCardsFNModel PokerCards {
        get { return SingleSceneSingleton<MetaGame>.Exists ? SingleSceneSingleton<MetaGame>.Instance.pokerCards : null; }
    }

    private PrivateMatchFNModel privateMatch;
    public static PrivateMatchFNModel PrivateMatch {
        get { return SingleSceneSingleton<MetaGame>.Exists ? SingleSceneSingleton<MetaGame>.Instance.privateMatch : null; }
    }

    private RankUpFNModel rankUp;
    public static RankUpFNModel RankUp {
        get { return SingleSceneSingleton<MetaGame>.Exists ? SingleSceneSingleton<MetaGame>.Instance.rankUp : null; }
    }

    private StrongBoxFNModel strongBox;
    public static StrongBoxFNModel StrongBox {
        get { return SingleSceneSingleton<MetaGame>.Exists ? SingleSceneSingleton<MetaGame>.Instance.strongBox : null; }
    }

    private WantedFNModel wanted;
    public static WantedFNModel Wanted {
        get { return SingleSceneSingleton<MetaGame>.Exists ? SingleSceneSingleton<MetaGame>.Instance.wanted : null; }
    }

    private WarBoxFNModel warBox;
    public static WarBoxFNModel WarBox {
        get { return SingleSceneSingleton<MetaGame>.Exists ? SingleSceneSingleton<MetaGame>.Instance.warBox : null; }
    }

    private TutorialFNModel tutorial;
    public static TutorialFNModel Tutorial {
        get { return SingleSceneSingleton<MetaGame>.Exists ? SingleSceneSingleton<MetaGame>.Instance.tutorial : null; }
    }

    private BundleFNModel bundle;
    public static BundleFNModel Bundle {
        get { return SingleSceneSingleton<MetaGame>.Exists ? SingleSceneSingleton<MetaGame>.Instance.bundle : null; }
    }

    /// <summary>
    /// Assigned only when the launch scene did not start the normal flow; Awake registers this
    /// object with it and Start later reports completion, so the two calls stay paired.
    /// </summary>
    private GalraTix.SceneInitializer sceneInitializer;

    /// <summary>
    /// Lifecycle shared by the blocking-popup flags: a messenger event moves a flag to Detected,
    /// CheckBlockingPopups shows the UI and moves it to Showing, a clearing event sets Resolved,
    /// and CheckBlockingPopups then removes the UI and returns it to None.
    /// </summary>
    private enum ForcePopupState  {
        None,
        Detected,
        Showing,
        Resolved,
    }

    /// <summary>
    /// Force upgrade and the other-device flag are never set to Resolved by the code here, so once
    /// shown they stay in Showing or Detected.
    /// </summary>
    private ForcePopupState isForceUpgrade = ForcePopupState.None;
    private ForcePopupState isServerMaintenance = ForcePopupState.None;
    private ForcePopupState isDisconnected = ForcePopupState.None;
    private ForcePopupState isDeviceLimit = ForcePopupState.None;
    private ForcePopupState isOnOtherDevice = ForcePopupState.None;

    /// <summary>
    /// Counts both Detected and Showing, so it is true from the disconnect event onward, even in
    /// the frame before the spinner is pushed.
    /// </summary>
    public bool IsDisconnected {
        get { return (isDisconnected == ForcePopupState.Detected || isDisconnected == ForcePopupState.Showing); }
    }

    /// <summary>
    /// Sets the singleton instance directly instead of calling base.Awake, so the static accessors
    /// work from this point on; all models are created here so that they exist before any dataset
    /// callback can reach them.
    /// </summary>
    protected override void Awake() {
        // note - no base.Awake() call, because different Awake ordering issues
        base.SetInstance(this);

        // Every model receives the same UserData reference; the order of construction has no
        // dependency in the code shown.
        casinoOffers          = new CasinoOffersFNModel(UserData);
        characterCards        = new CharacterCardsFNModel(UserData);
        dailyQuests           = new DailyQuestsFNModel(UserData);
        friends               = new FriendsFNModel(UserData);
        gameEvents            = new GameEventFNModel(UserData);
        gears                 = new GearFNModel(UserData);
        matchEarnings         = new MatchEarningsFNModel(UserData);
        pokerCards            = new PokerCardsFNModel(UserData);
        privateMatch          = new PrivateMatchFNModel(UserData);
        rankUp                = new RankUpFNModel(UserData);
        strongBox             = new StrongBoxFNModel(UserData);
        wanted                = new WantedFNModel(UserData);
        warBox                = new WarBoxFNModel(UserData);
        tutorial              = new TutorialFNModel(UserData);
        bundle                = new BundleFNModel(UserData);

        // grab the scene loader for this object
        if(!GalraTix.LaunchSceneScript.DidStartNormalFlow) {
            // Only looked up when the game was entered outside the normal launch flow; in the
            // normal flow sceneInitializer stays null and the Complete call in Start is skipped.
            sceneInitializer = GalraTix.SceneInitializer.GetInitializerForObject(gameObject);
            
            if(sceneInitializer != null) {
                // Registers this object by name so the scene initializer waits until Start calls
                // Complete with the same name.
                sceneInitializer.WaitForCompletion(name);
            }
        }
    }

    /// <summary>
    /// Fans the changed profile section out to all fifteen models; it needs a live instance, since
    /// any null accessor here would make the call throw.
    /// </summary>
    public static void OnProfileChanged(DataSection ds) {
        CasinoOffers.OnProfileChanged(ds);
        CharacterCards.OnProfileChanged(ds);
        DailyQuests.OnProfileChanged(ds);
        Friends.OnProfileChanged(ds);
        GameEvents.OnProfileChanged(ds);
        Gears.OnProfileChanged(ds);
        MatchEarnings.OnProfileChanged(ds);
        PokerCards.OnProfileChanged(ds);
        PrivateMatch.OnProfileChanged(ds);
        RankUp.OnProfileChanged(ds);
        StrongBox.OnProfileChanged(ds);
        WarBox.OnProfileChanged(ds);
        Tutorial.OnProfileChanged(ds);
        Wanted.OnProfileChanged(ds);
        Bundle.OnProfileChanged(ds);
    }

    /// <summary>
    /// Only the friends model reacts to friend-list changes.
    /// </summary>
    public static void OnFriendsChanged(DataSection ds) {
        Friends.OnFriendsChanged(ds);
    }

    /// <summary>
    /// Static and shared across calls: collects the section types seen during one batch of data
    /// changes, from OnSpecificSectionChange until OnPlayerDataChangeFinished clears it.
    /// </summary>
    private static List<string> sectionChangeQueue = new List<string>();

    public static void OnSpecificSectionChange(SectionChange change, DataSection ds) {
        // Each type is recorded once, so a batch touching "gear", "strongbox" and "strongbox"
        // leaves the list as "gear", "strongbox".
        if(!sectionChangeQueue.Contains(ds.type)) {
            sectionChangeQueue.Add(ds.type);
        }

        // Types with no case here, for example friends or bundle data, are still recorded in the
        // queue but reach no model; both "dailyquest" and "queststamp" go to the daily quest
        // model.
        switch(ds.type) {
        case "casino":          CasinoOffers.OnSpecificSectionChange(change, ds); break;
        case "character":       CharacterCards.OnSpecificSectionChange(change, ds); break;
        case "dailyquest":      DailyQuests.OnSpecificSectionChange(change, ds); break;
        case "queststamp":      DailyQuests.OnSpecificSectionChange(change, ds); break;
        case "gear":            Gears.OnSpecificSectionChange(change, ds); break;
        case "strongbox":       StrongBox.OnSpecificSectionChange(change, ds); break;
        case "warbox":          WarBox.OnSpecificSectionChange(change, ds); break;
        case "tutorialod":      Tutorial.OnSpecificSectionChange(change, ds); break;
        case "gameevent":       GameEvents.OnSpecificSectionChange(change, ds); break;
        }
    }

    /// <summary>
    /// Runs once at the end of a data-change batch; the strongbox and warbox models get their
    /// completion call only if their section changed in that batch, so several changes to one
    /// section trigger a single completion.
    /// </summary>
    public static void OnPlayerDataChangeFinished() {
        if(sectionChangeQueue.Contains("strongbox")) {
            StrongBox.OnSpecificSectionChangeCompleted();
        }

        if(sectionChangeQueue.Contains("warbox")) {
            WarBox.OnSpecificSectionChangeCompleted();
        }

        // Cleared before the daily quest hook, so the next batch starts empty even if that hook
        // starts another change.
        sectionChangeQueue.Clear();
        DailyQuests.OnPlayerDataChangeFinished();
    }

    /// <summary>
    /// Runs as a coroutine: reports 20% load progress, then 50% after subscribing, then 100% once
    /// the profile has arrived and IsReady is set.
    /// </summary>
    private IEnumerator Start() {
        BPLoadProgressor.SetProgressForId(BPLoadProcessType.MetaGame, 0.2f);

        // initialize singletons that need to exist before other scripts can update
        Singleton<GameController>.Init();

        if(!GalraTix.LaunchSceneScript.DidStartNormalFlow) {
            // Forced to the invariant culture only outside the normal launch flow, so number and
            // date formatting does not depend on the device locale there.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        }

        Debug.Logf("MetaGame: Build Version {0}", "1.1.29290");

        // REQUIRED, wait for one update so Dataset sections can add our event listeners
        yield return null;

        // let's assume Dataset is working. It's time to wait for the profile

        Messenger.onConnect += OnServerConnect;
        // Every messenger handler only sets a flag; the UI work happens later in
        // CheckBlockingPopups from Update.
        Messenger.onDisconnect += OnServerDisconnect;
        Messenger.onMaintenance += OnServerMaintenance;
        Messenger.onUpgradeClient += OnForceUpgrade;
        Messenger.onPlayingOnAnotherDevice += OnPlayingOnAnotherDevice;
        Messenger.onDeviceLimit += OnDeviceLimit;
        Messenger.onPushMessage += OnPushMessage;

        // cover the blind spot of when the gameserver.json is fetched (e.g. profile not ready), and a new version is found
        if(SoftForceUpgradeUtil.ShouldForceUpgrade) {
            // Handles an upgrade already flagged before this point, since the subscription on the
            // next step only catches later notifications.
            OnShouldSoftForceUpgrade();
        }

        // Subscribed after the direct check; an upgrade flagged between the two would be handled
        // by both paths, which only sets the same flag twice.
        SoftForceUpgradeUtil.OnShouldSoftForceUpgrade += OnShouldSoftForceUpgrade;

        BPLoadProgressor.SetProgressForId(BPLoadProcessType.MetaGame, 0.5f);

        Debug.Log("MetaGame: waiting for user profile");

        // Polled once per frame; yielding false waits a frame just as yielding null does, and the
        // loop never ends if the profile section never arrives.
        while(UserData.GetSection("profile") == null) {
            yield return false;
        }

        LoadDefs();

        Debug.Log("MetaGame: Ready!");
        // From here Update also runs the game-event and daily-quest updates.
        isReady = true;

        // if coming in from the loading scene, we need to wait for MetaGame and the Town scene before showing the loading scene
        if(!GalraTix.LaunchSceneScript.DidStartNormalFlow) {
            if(sceneInitializer != null) {
                // Lets the scene initializer that Awake waited on continue now that the profile is
                // loaded.
                sceneInitializer.Complete(this.name);
            }
        }

        BPLoadProgressor.SetProgressForId(BPLoadProcessType.MetaGame, 1f);
        // Started only after the profile is ready, so the first timestamp request goes out about
        // five seconds after IsReady becomes true.
        StartCoroutine(this.UpdateOnlineTimestampRoutine());
    }

    /// <summary>
    /// The blocking-popup check runs every frame before the IsReady gate, so disconnect or
    /// maintenance notices can appear while the profile is still loading.
    /// </summary>
    private void Update() {
        // this needs to run even if MetaGame.IsReady is false
        CheckBlockingPopups();

        if(!this.IsReady) {
            return;
        }

        // update event classes
        GameEvents.UnityUpdate();

        // update DailyQuest events
        DailyQuests.UnityUpdate();
    }

    /// <summary>
    /// Sends "profile update online timestamp" repeatedly: a 5-second real-time delay, then each
    /// request, a wait for its reply, and a 60-second real-time pause. Only one request is ever in
    /// flight, so requests are spaced by 60 seconds plus the round trip.
    /// </summary>
    IEnumerator UpdateOnlineTimestampRoutine() {
        yield return CoroutineUtil.WaitForSecondsRealtime(5);

        while(true) {
            bool waitingForResponse = true;

            // The request carries no fields; the result callback clears the wait flag whether or
            // not an error came back.
            UserData.Execute("profile update online timestamp",
                /*  prepare */
                delegate (Json json) {
                },
                /*  result  */
                delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes) {
                    waitingForResponse = false;
                });

            // Waits frame by frame until the reply arrives, so a reply that never arrives stops
            // the loop here.
            while(waitingForResponse) {
                yield return null;
            }

            // Real-time wait, so the interval is not affected by Time.timeScale.
            yield return CoroutineUtil.WaitForSecondsRealtime(60);
        }
    }

    private void LoadDefs() {
    }

    /// <summary>
    /// Sets Resolved even when no disconnect was seen, so each connect makes CheckBlockingPopups
    /// remove the connection-error spinner and reset the flag to None.
    /// </summary>
    private void OnServerConnect() {
        isDisconnected = ForcePopupState.Resolved;
    }

    /// <summary>
    /// A disconnect while the spinner is shown leaves the flag alone; a disconnect right after a
    /// reconnect turns Resolved back into Detected, so the spinner is pushed again.
    /// </summary>
    private void OnServerDisconnect() {
        if(isDisconnected != ForcePopupState.Showing) {
            isDisconnected = ForcePopupState.Detected;
        }
    }

    /// <summary>
    /// Maintenance ending is only tracked if it had been flagged; with the flag at None nothing
    /// changes, so no popup removal is requested.
    /// </summary>
    private void OnServerMaintenance(bool on) {
        if(on) {
            if(isServerMaintenance != ForcePopupState.Showing) {
                isServerMaintenance = ForcePopupState.Detected;
            }
        } else if(isServerMaintenance != ForcePopupState.None) {
            isServerMaintenance = ForcePopupState.Resolved;
        }
    }

    /// <summary>
    /// Marks the messenger for a client upgrade and drops the connection before raising the same
    /// mandatory-upgrade popup the server event uses.
    /// </summary>
    private void OnShouldSoftForceUpgrade() {
        Messenger.upgradeClient = true;
        Messenger.Disconnect();

        OnForceUpgrade();
    }

    /// <summary>
    /// Repeated requests while the popup is showing are ignored here; the popup's own button moves
    /// the flag back to Detected.
    /// </summary>
    private void OnForceUpgrade() {
        if(isForceUpgrade != ForcePopupState.Showing) {
            isForceUpgrade = ForcePopupState.Detected;
        }
    }

    /// <summary>
    /// Only flags the state; the disconnect and popup happen in CheckBlockingPopups.
    /// </summary>
    private void OnPlayingOnAnotherDevice() {
        if(isOnOtherDevice != ForcePopupState.Showing) {
            isOnOtherDevice = ForcePopupState.Detected;
        }
    }

    /// <summary>
    /// Same pattern as maintenance: on sets Detected unless already showing, off sets Resolved only
    /// if the limit had been flagged.
    /// </summary>
    private void OnDeviceLimit(bool on) {
        if(on) {
            if(isDeviceLimit != ForcePopupState.Showing) {
                isDeviceLimit = ForcePopupState.Detected;
            }
        } else if(isDeviceLimit != ForcePopupState.None) {
            isDeviceLimit = ForcePopupState.Resolved;
        }
    }

    /// <summary>
    /// Does nothing until the popup system is ready, so flags raised earlier simply wait. Each flag
    /// is checked independently, so several popups can be pushed in one frame at their own
    /// priorities.
    /// </summary>
    private void CheckBlockingPopups() {
        if(!TSPopup.IsReady) {
            return;
        }

        // Moved to Showing before the push so later frames do not push the popup again.
        if(isForceUpgrade == ForcePopupState.Detected) {
            isForceUpgrade = ForcePopupState.Showing;

            // The button sets Detected and calls this method again, which pushes the popup anew
            // before the store opens, so the mandatory-upgrade popup cannot be dismissed.
            TSPopup.PushSingleButtonMessageLocalized(BPPopupPriority.MandatoryUpgrade, "popup_mandatoryupgrade_title", "popup_mandatoryupgrade_message", "popup_mandatoryupgrade_tostore_button", delegate() {
                // if we get a subsequent request while this message is being displayed, put us back in the detected state so we can show when ready
                // (resets the repeat timer) 

                isForceUpgrade = ForcePopupState.Detected;

                // reopen the popup, which will cancel the hide from the last click and reset the repeat timer
                CheckBlockingPopups();

                StoreUtil.OpenAppStore();
            });
        }

        // Resolved triggers removal only once: the flag returns to None right after, so the next
        // frame does nothing.
        if(isServerMaintenance == ForcePopupState.Detected) {
            isServerMaintenance = ForcePopupState.Showing;

            TSPopup.PushMessageLocalized(BPPopupPriority.Maintenance, "popup_maintenance_title", "popup_maintenance_message");
        } else if(isServerMaintenance == ForcePopupState.Resolved) {
            TSPopup.RemoveMessage(BPPopupPriority.Maintenance);
            isServerMaintenance = ForcePopupState.None;
        }

        // Disconnects use a spinner message rather than a popup; OnServerConnect setting Resolved
        // removes it.
        if(isDisconnected == ForcePopupState.Detected) {
            isDisconnected = ForcePopupState.Showing;
            UISpinner.PushMessage(UISpinnerPriority.ConnectionError, "spinner_disconnected_message");
        } else if(isDisconnected == ForcePopupState.Resolved) {
            UISpinner.RemoveMessage(UISpinnerPriority.ConnectionError);
            isDisconnected = ForcePopupState.None;
        }

        // OnDeviceLimit(false) sets Resolved, and this method then removes the device limit
        // popup and returns the flag to None.
        if(isDeviceLimit == ForcePopupState.Detected) {
            isDeviceLimit = ForcePopupState.Showing;
            TSPopup.PushMessageLocalized(BPPopupPriority.DeviceLimit, "popup_devicelimit_title", "popup_devicelimit_message");
        } else if(isDeviceLimit == ForcePopupState.Resolved) {
            TSPopup.RemoveMessage(BPPopupPriority.DeviceLimit);
            isDeviceLimit = ForcePopupState.None;
        }

        // Turns off auto-reconnect and disconnects before showing the popup, so the client stays
        // offline while the other session is active.
        if(isOnOtherDevice == ForcePopupState.Detected) {
            Messenger.autoreconnect = false;
            Messenger.Disconnect();
            isOnOtherDevice = ForcePopupState.Showing;
            TSPopup.PushSingleButtonMessageLocalized(BPPopupPriority.DeviceOther, "popup_otherdevice_title", "popup_otherdevice_message", "popup_otherdevice_button", delegate() {
                Messenger.autoreconnect = true;
                // Restores auto-reconnect and reloads the scene at build index 0, restarting the
                // client from its first scene.
                SceneManager.LoadScene(0);
            });
        }
    }

    /// <summary>
    /// Only ids "10", "11" and "12" are handled, all passed to the private match model; any other
    /// id is ignored.
    /// </summary>
    private void OnPushMessage(string id, List<ParseNode> payload) {
        if(id == "10" || id == "11" || id == "12") {
            
            Debug.Log("MetaGame OnPushMessage id = " + id + ", thats for game invites!");
            PrivateMatch.OnPushMessage(id, payload);
        }
    }
    #region Gems & Currency

    /// <summary>
    /// Checks the star price locally first and sends "buy gold amount" only if the player appears
    /// able to pay. On the local failure path the callback is invoked without a null check, so
    /// callers must pass one there.
    /// </summary>
    public void BuyGoldDynamicAmount(long goldAmount, Action<bool> callback) {
        long starsCost = DataManager.SettingsModel.GetStarsToBuyGoldAmount(goldAmount);
        long playerStars = SingleSceneSingleton<PlayerProfile>.Instance.Stars.value;
        // Example: a price of 120 stars with 100 in the profile fails here, calling back false and
        // showing the not-enough-stars popup without a server request.
        if(starsCost > playerStars) {
            // Trigger View
            callback(false);
            BPPopup.PushNotEnoughCurrencyMessage(BPCurrencyType.Stars, starsCost, null, null, null);
            return;
        }

        // Only the gold amount is sent; the star price is worked out by the server, and the
        // locally computed cost is used only for analytics.
        UserData.Execute("buy gold amount",
            delegate (Json json) {
                json.Name("amount").Value(goldAmount);
            },
            delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes) {
                // no error means success
                bool success = (error == null) ? true : false;
                
                // Detect body errors
                int notEnoughCurrency;
                // The presence of the key alone marks failure, while the popup below needs its
                // value to equal 1.
                if(recv.TryGetValue("NOT_ENOUGH_CURRENCY", out notEnoughCurrency)) {
                    success = false;
                }

                // This branch means the local balance check passed but the server disagreed; the
                // callback receives false only after the player taps OK.
                if(notEnoughCurrency == 1) {
                    Debug.LogError("BuyGoldDynamicAmount: If this is raised, it means the client didn't correctly predict! that the user has enough stars to purchase the amount of gold.");

                    TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_genericerror_title", "popup_genericerror_message", () => {
                        if(callback != null) {
                            callback(false);
                        }
                    });
                } else {
                    // Analytics gets the locally computed star cost and the requested gold amount,
                    // tagged with the success flag, and the callback receives the same flag.
                    AnalyticsProduct cost = new AnalyticsProduct();
                    cost.AddVirtualCurrency(BPCurrencyType.Stars, starsCost);

                    AnalyticsProduct product = new AnalyticsProduct();
                    product.AddVirtualCurrency(BPCurrencyType.Gold, goldAmount);
                    
                    MetaAnalytics.SendPurchaseEvent(success, "purchasedynamicamount", cost, product);
                    if(callback != null) {
                        callback(success);
                    }
                }
            });
    }

    /// <summary>
    /// Runs a local affordability check for items with a known in-game price, then sends "buy sku"
    /// and reports success plus any random-reward string. Items with no in-game price skip the
    /// local check and go straight to the server.
    /// </summary>
    public void BuySKU(TownIdentifier identifier, Action<bool, object> callback) {
        // check enough currency first
        BPCurrencyType currencyTypeToPurchaseItem;
        long currencyToPurchaseItem;

        // The out values give the currency and full price; a false return means no local check is
        // possible.
        if(DataManager.TownModel.TryGetIngameCurrencyToPurchase(identifier, out currencyTypeToPurchaseItem, out currencyToPurchaseItem)) {
            long playerBalance = 0;
            // Currency types other than gold, stars and spurs leave the balance at 0, so any
            // positive price fails the local check.
            switch(currencyTypeToPurchaseItem) {
            case BPCurrencyType.Gold:
                playerBalance = SingleSceneSingleton<PlayerProfile>.Instance.Gold.value;
                break;
            case BPCurrencyType.Stars:
                playerBalance = SingleSceneSingleton<PlayerProfile>.Instance.Stars.value;
                break;
            case BPCurrencyType.Spurs:
                playerBalance = SingleSceneSingleton<PlayerProfile>.Instance.Spurs.value;
                break;
            }

            if(currencyToPurchaseItem > playerBalance) {
                // The popup shows the shortfall, not the price: a 500-gold item with 320 gold in
                // the profile asks for 180.
                long cost = currencyToPurchaseItem - playerBalance;

                // A star or spur shortfall always calls back false; for gold, choosing 1 runs
                // BuySKU again with the same identifier and callback, which repeats the local
                // check.
                BPPopup.PushNotEnoughCurrencyMessage(currencyTypeToPurchaseItem, cost, delegate (int result) {
                    if(currencyTypeToPurchaseItem == BPCurrencyType.Stars || currencyTypeToPurchaseItem == BPCurrencyType.Spurs) {
                        if(callback != null) {
                            callback(false, null);
                        }
                    } else {
                        if(result == 1) {
                            //yes, redirect to bpcash storefront
                            this.BuySKU(identifier, callback);
                        } else {
                            if(callback != null) {
                                callback(false, null);
                            }
                        }
                    }
                }, null, null);

                // Do not hit to the server
                return;
            }
        }

        // Holds the master overlay for the duration of the request; each result branch below calls
        // Desc once to release it.
        MasterOverlay.Inc();

        UserData.Execute("buy sku",
            delegate (Json json) {
                // The SKU is sent as the identifier's numeric value cast to short.
                json.Name("sku").Value((short)identifier);
            },
            delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes) {
                // no error means success
                bool success = (error == null) ? true : false;

                // Detect body errors
                int outOfStock;
                // Any of the four error keys sets success to false by its presence; the popups
                // below only appear when the matching value is 1.
                if(recv.TryGetValue("UNAVAILABLE", out outOfStock)) {
                    success = false;
                }

                int invalidSku;
                if(recv.TryGetValue("INVALID_SKU", out invalidSku)) {
                    success = false;
                }

                int notEnoughCurrency;
                if(recv.TryGetValue("NOT_ENOUGH_CURRENCY", out notEnoughCurrency)) {
                    success = false;
                }

                int purchaseFailed;
                if(recv.TryGetValue("PURCHASE_FAILED", out purchaseFailed)) {
                    success = false;
                }

                // An out-of-stock reply takes precedence over an invalid SKU or failed purchase,
                // so only one of these two popups is shown.
                if(outOfStock == 1) {
                    TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_sku_unavailable_title", "popup_sku_unavailable_message");
                } else if(invalidSku == 1 || purchaseFailed == 1) {
                    TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_sku_failed_title", "popup_sku_failed_message");
                }

                // The server reports which currency fell short and by how much, and the popup uses
                // those values instead of the local price check.
                if(notEnoughCurrency == 1) {
                    string notEnoughCurrencyType = string.Empty;
                    int notEnoughCurrencyAmount = 0;
                    recv.TryGetValue("NOT_ENOUGH_CURRENCY_TYPE", out notEnoughCurrencyType);
                    recv.TryGetValue("NOT_ENOUGH_CURRENCY_AMOUNT", out notEnoughCurrencyAmount);
                    // The type arrives as a string and is converted to the currency enum for the
                    // popup.
                    BPCurrencyType notEnoughCurrencyTypeEnum = CurrencyIcons.StringToCurrencyType(notEnoughCurrencyType);

                    BPPopup.PushNotEnoughCurrencyMessage(notEnoughCurrencyTypeEnum, notEnoughCurrencyAmount, delegate (int result) {
                        if(result == 1) {
                            //yes, redirect to bpcash storefront
                            this.BuySKU(identifier, callback);
                        }
                    }, null, null);

                    // Released before the callback in this branch; if the player then picks 1 in
                    // the popup, BuySKU runs again with the same callback, which can then be
                    // called once more.
                    MasterOverlay.Desc();
                    if(callback != null) {
                        callback(false, null);
                    }
                } else {
                    // The reward string is passed to the callback only when present and non-empty;
                    // otherwise the callback gets null.
                    object returnObj = null;
                    string randomRewards;
                    // cash in the random rewards to give to the callback here
                    if(recv.TryGetValue<string>("RANDOMREWARDS", out randomRewards)) {
                        if(!string.IsNullOrEmpty(randomRewards)) {
                            returnObj = randomRewards;
                        }
                    }

                    MasterOverlay.Desc();
                    if(callback != null) {
                        callback(success, returnObj);
                    }
                }
            });
    }
    #endregion

    #region Town Tiers
    /// <summary>
    /// Sends the chosen town tier as a short; success requires no transport error and no
    /// NOT_ENOUGH_LEVEL value of 1, which also shows a rank popup.
    /// </summary>
    public void SelectTownTier(TownTiersIdentifier townTierIdentifier, System.Action<bool> callback) {
        UserData.Execute("towntier select",
            delegate (Json json) {
                json.Name("townTierIdentifier").Value((short)townTierIdentifier);
            },
            delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes) {
                bool success = (error == null) ? true : false;

                int notEnoughLevel;
                // A NOT_ENOUGH_LEVEL key with a value other than 1 leaves success unchanged.
                if(recv.TryGetValue("NOT_ENOUGH_LEVEL", out notEnoughLevel)) {
                    if(notEnoughLevel == 1) {
                        TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_towntierselect_norank_title", "popup_towntierselect_norank_message");
                        success = false;
                    }
                }

                if(callback != null) {
                    callback(success);
                }
            });
    }
    #endregion

    #region Misc Splurges
    /// <summary>
    /// Builds a fixed four-player match result with the player in position 1 and sends it through
    /// ResolveMatch, then shows any prepared rewards once the reply arrives.
    /// </summary>
    public void TestResolveMatch() {
        GameModeData matchSettings = new GameModeData();
        matchSettings.goldMatchAnte = MatchAnteIdentifier.CopperCreekAnte;
        matchSettings.matchRules = DataManager.MatchRulesModel.CreateMatchRulesFromId(MatchRulesIdentifier.STANDOFF_01);
        matchSettings.map = MapIdentifier.TheBadlands;
        matchSettings.mapSetting = MapSettingIdentifier.TroubleInDeserttown;

        // Joined by ResolveMatch into the string "1,1,3,4".
        int[] allScores = new int[4] {
                1, 1, 3, 4
            };

        int playerEndPosition = 1;
        // The score is taken from the match rules' goal, matching what the server checks for the
        // endScore field.
        byte endScore = matchSettings.matchRules.goal;

        MultiplayerCollectionData data = new MultiplayerCollectionData();
        ClassData classData = new ClassData();
        // All three slots hold the same ClassData object, so the fields set on the next lines
        // apply to every slot.
        data.selectedClasses = new ClassData[3] { classData, classData, classData
            };
        classData.playerClass = PlayerClassIdentifier.Bandit;
        classData.rarity = CardRarityIdentifier.Common;

        data.MatchResolveData = new MatchResolveData();
        data.MatchResolveData.kills = endScore;
        data.MatchResolveData.deaths = 1;

        // The callback ignores both success and the reward rows; it only triggers the reward
        // manager.
        ResolveMatch(matchSettings, allScores, playerEndPosition, endScore, data, delegate (bool success, List<ResultViewDataRow> miscRewards) {
            // show remaining popups
            SingleSceneSingleton<RewardManager>.Instance.ShowPreparedRewards();
        });
    }

    /// <summary>
    /// Sends the player's match stats as "resolve match", then builds the misc reward rows for the
    /// results screen and queues any starter-bundle or cross-promo events. Only the first selected
    /// class is reported.
    /// </summary>
    public void ResolveMatch(GameModeData gameMode, int[] allEndPositions, int playerEndPosition, int endScore, MultiplayerCollectionData playerData, Action<bool, List<ResultViewDataRow>> callback) {
        // Gather client stats from MultiplayerCollectionData
        MatchResolveData matchStats = playerData.MatchResolveData;

        // Build the allEndPositions string
        string allEndPositionsString = string.Empty;
        // Joins the positions with commas and no trailing comma: {2, 1} gives "2,1" and an empty
        // array gives an empty string.
        for(int i = 0; i < allEndPositions.Length; i++) {
            if(i < allEndPositions.Length - 1) {
                allEndPositionsString = allEndPositionsString + allEndPositions[i] + ",";
            } else {
                allEndPositionsString += allEndPositions[i];
            }
        }

        UserData.Execute("resolve match",
            delegate (Json json) {
                // only the leader stats are sent
                json.Name("classIdentifier").Value((short)playerData.selectedClasses[0].playerClass);
                json.Name("rarityIdentifier").Value((short)playerData.selectedClasses[0].rarity);
                // The rank is read from the profile when the request is prepared, not taken from
                // the match data.
                json.Name("userRank").Value(SingleSceneSingleton<PlayerProfile>.Instance.Level.value);
                json.Name("allEndPositionsString").Value(allEndPositionsString); // Array of end positions, for stats.
                json.Name("playerEndPosition").Value(playerEndPosition); // Player position, for win/loss/classEarnings.
                json.Name("endScore").Value(endScore); // For server validation. Checks end Score = the matchrules goal.
                json.Name("kills").Value(matchStats.kills);
                json.Name("revenge").Value(matchStats.revenge);
                json.Name("distinctions").Value(matchStats.distinctions);
                json.Name("deaths").Value(matchStats.deaths);
                json.Name("gearBonus").Value(matchStats.gearBonus);
                json.Name("swindleGold").Value(matchStats.GetSwindleGold());
                json.Name("holdupGold").Value(matchStats.GetHoldupGold());
                json.Name("shootCount").Value(matchStats.shootCount);
                json.Name("moveCount").Value(matchStats.moveCount);
                json.Name("reloadCount").Value(matchStats.reloadCount);
                json.Name("isWanted").Value(matchStats.wanted ? 1 : 0);
                json.Name("killStreak").Value(matchStats.killStreak);
                json.Name("wantedBounty").Value(matchStats.wantedBounty);
                json.Name("wantedBountyEarned").Value(matchStats.wantedBountyEarned);
                json.Name("stuggleWinCount").Value(matchStats.struggleWinCount);
                json.Name("buckedCount").Value(matchStats.buckedCount);
                json.Name("tornadoCount").Value(matchStats.tornadoCount);
                json.Name("ghostParalyzeCount").Value(matchStats.ghostParalyzeCount);
                // Always sent as 0; no tie-breaker count is tracked in the data this method
                // receives.
                json.Name("tieBreakerWinCount").Value(0);
                json.Name("killedHazardIds").ArrayValue(matchStats.killedHazardIds);
            },
            delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes) {
                // With no callback the method returns here, so the starter-bundle promo and
                // cross-promo events below are not queued either.
                if(callback == null) {
                    return;
                }

                // queue the list of rewards to show on the results screen
                List<ResultViewDataRow> miscRewards = new List<ResultViewDataRow>();

                int strongboxIndex;
                // A chest index in the reply adds a strongbox row whose text is the index, for
                // example "3".
                if(recv.TryGetValue<int>("chest_index", out strongboxIndex)) {
                    ResultViewDataRow strongboxDagger = new ResultViewDataRow(ResultsCategoryType.Strongbox, strongboxIndex.ToString(), 1f);
                    miscRewards.Add(strongboxDagger);
                }

                // Bonus Prize rewards for a user is returned as a string.
                string bonusPrizeRewards;
                if(recv.TryGetValue<string>("BONUSPRIZE_REWARDS", out bonusPrizeRewards)) {
                    if(!string.IsNullOrEmpty(bonusPrizeRewards)) {
                        ResultViewDataRow bonusPrizeReward = new ResultViewDataRow(ResultsCategoryType.Misc, bonusPrizeRewards, 1f);
                        miscRewards.Add(bonusPrizeReward);
                    }
                }

                // call after server message processed so that rank is updated
                Bundle.QueueStarterBundlePromoIfNeeded();

                int crosspromo1min;
                DataManager.SettingsModel.TryGetValue(SettingsIdentifier.CrossPromo1MinRank, out crosspromo1min);
                int crosspromo2min;
                DataManager.SettingsModel.TryGetValue(SettingsIdentifier.CrossPromo1MinRank, out crosspromo2min);

                // Only one cross-promo event is queued per resolve, and promo 1 takes precedence
                // while unviewed; OnCrossPromoViewed later records which one was seen.
                if(!SingleSceneSingleton<PlayerProfile>.Instance.ViewedTMHCrossPromo1 &&
                    SingleSceneSingleton<PlayerProfile>.Instance.Level.value >= crosspromo1min
                ) {
                    Singleton<MenuViewEvents>.Instance.QueueEvent(MenuViewEventType.CrossPromo);
                } else if(!SingleSceneSingleton<PlayerProfile>.Instance.ViewedTMHCrossPromo2 &&
                    SingleSceneSingleton<PlayerProfile>.Instance.Level.value >= crosspromo2min
                ) {
                    Singleton<MenuViewEvents>.Instance.QueueEvent(MenuViewEventType.CrossPromo);
                }
                // Reward rows are returned even when an error came back; success reflects only
                // whether the error is null.
                callback(error == null, miscRewards);
            });
    }
    #endregion

    #region User Management

    /// <summary>
    /// After an unexpected client disconnect, lets the server know that is what happened.
    /// </summary>
    public void CheckDisconnectedDuringGame(Action callback) {
        // Sends the command with no fields; the callback runs after any reply, error or not.
        UserData.Execute("profile check disconnected during game",
            delegate (Json json) {
                // Just send it.
            },
            delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes) {
                // Not much to do here.
                if(callback != null) {
                    callback();
                }
            });
    }

    /// <summary>
    /// Makes no server call and invokes the callback right away.
    /// </summary>
    public void CompleteUserReset(Action callback) {
        if(callback != null) {
            callback();
        }
    }

    /// <summary>
    /// Marks the first unviewed cross promo as viewed, in the same order ResolveMatch uses to queue
    /// them; when both are viewed nothing is sent, and the reply is ignored.
    /// </summary>
    public void OnCrossPromoViewed() {
        string id;
        if(!SingleSceneSingleton<PlayerProfile>.Instance.ViewedTMHCrossPromo1) {
            id = "tmh_crosspromo_1";
        } else if(!SingleSceneSingleton<PlayerProfile>.Instance.ViewedTMHCrossPromo2) {
            id = "tmh_crosspromo_2";
        } else {
            return;
        }

        // The local profile flags are not changed here, so they stay unviewed until server data
        // updates them.
        UserData.Execute("cross promo viewed",
            (Json json) => {
                json.Name("crosspromoId").Value(id);
            },
            (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes) => {
            });
    }

    public string GetMessengerSessonId() {
        return Messenger.sessionId;
    }
    #endregion

    #region Nicknames
    /// <summary>
    /// Asks the server to validate a nickname without setting it; both local checks, the rename
    /// permission and the offline name rules, must pass before any request is sent.
    /// </summary>
    public void TryValidateNick(string newNick, Action<bool> callback) {
        if(!SingleSceneSingleton<PlayerProfile>.Instance.CanChangeNick) {
            if(callback != null) {
                callback(false);
            }
            return;
        }

        if(!DataManager.SettingsModel.ValidateUserNameOffline(newNick)) {
            if(callback != null) {
                callback(false);
            }
            return;
        }

        UserData.Execute("profile validate nickname",
            delegate (Json json) {
                json.Name("newNick").Value(newNick);
            },
            delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes) {
                if(!string.IsNullOrEmpty(error)) {
                    Debug.LogError("profile set nick class error = " + error);
                    if(callback != null) {
                        callback(false);
                    }
                    return;
                }

                // the server must confirm the nickname as valid
                int validNick;
                // Only the presence of valid_nick counts; its value is not checked, so any value
                // in the reply yields true.
                if(!recv.TryGetValue("valid_nick", out validNick)) {
                    if(callback != null) {
                        callback(false);
                    }
                    return;
                }

                if(callback != null) {
                    callback(true);
                }
            });
    }

    /// <summary>
    /// Uses the same two local checks as TryValidateNick, then sends "profile set nickname";
    /// success requires no error and a new_nick entry in the reply.
    /// </summary>
    public void TrySetNick(string newNick, Action<bool> callback) {
        if(!SingleSceneSingleton<PlayerProfile>.Instance.CanChangeNick) {
            if(callback != null) {
                callback(false);
            }
            return;
        }

        if(!DataManager.SettingsModel.ValidateUserNameOffline(newNick)) {
            if(callback != null) {
                callback(false);
            }
            return;
        }

        UserData.Execute("profile set nickname",
            delegate (Json json) {
                json.Name("newNick").Value(newNick);
            },
            delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes) {
                if(!string.IsNullOrEmpty(error)) {
                    Debug.LogError("profile set nick class error = " + error);
                    if(callback != null) {
                        callback(false);
                    }
                    return;
                }

                // the server must return the new nickname
                string nickChangeCheck;
                // The returned nickname string is not compared with the requested one; its
                // presence is enough.
                if(!recv.TryGetValue<string>("new_nick", out nickChangeCheck)) {
                    if(callback != null) {
                        callback(false);
                    }
                    return;
                }

                if(callback != null) {
                    callback(true);
                }
            });
    }

    /// <summary>
    /// Sends the reset command with no fields and ignores the reply.
    /// </summary>
    public void NickChangeCountReset() {
        UserData.Execute("profile reset nickchange count",
            delegate (Json json) {
            },
            delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes) {
            });
    }
    #endregion

    #region Language
    /// <summary>
    /// The callback always receives true, even on an error, so the caller refreshes its strings
    /// either way.
    /// </summary>
    public void TrySetLanguage(string languageString, Action<bool> callback) {
        UserData.Execute("profile set language",
            delegate (Json json) {
                json.Name("languageCode").Value(languageString);
            },
            delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes) {
                if(callback != null) {
                    callback(true); // just telling the UI to do a final request for the string to rectify whatever
                }
            });
    }
    #endregion

    #region Tips!
    /// <summary>
    /// Returns the next tip in the fixed order after the last one completed, or a random tip when
    /// there is none or the next identifier is 0.
    /// </summary>
    public GameTipIdentifier GetNextGameTip() {
        GameTipIdentifier lastTip = SingleSceneSingleton<PlayerProfile>.Instance.LastCompletedFixedGameTip;
        GameTipIdentifier nextTip = 0;

        if(!DataManager.GameTipModel.TryGetNextFixedOrderGameTip(lastTip, out nextTip) || nextTip == 0) {
            nextTip = DataManager.GameTipModel.GetRandomGameTip();
        }

        return nextTip;
    }

    /// <summary>
    /// Records a fixed-order tip as completed only if it comes later than the last one; otherwise
    /// it calls back true with no request. The profile is updated before the server replies so
    /// GetNextGameTip moves on at once.
    /// </summary>
    public void TryCompleteGameTip(GameTipIdentifier identifier, Action<bool> callback) {
        // don't update the tip if the server has a later tip
        GameTipIdentifier lastTip = SingleSceneSingleton<PlayerProfile>.Instance.LastCompletedFixedGameTip;
        int serverFixedOrder = DataManager.GameTipModel.GetFixedOrder(lastTip);
        int clientFixedOrder = DataManager.GameTipModel.GetFixedOrder(identifier);
        // Example: last completed order 5 and this tip's order 3 gives 5 >= 3, so nothing is sent;
        // equal orders are skipped too.
        if(serverFixedOrder >= clientFixedOrder) {
            if(callback != null) {
                callback(true);
            }
            return;
        }

        // update it locally immediately so that we can query for the next one
        SingleSceneSingleton<PlayerProfile>.Instance.LastCompletedFixedGameTip = identifier;

        // The callback receives true whatever the server replies, and the local update is not
        // undone on an error.
        UserData.Execute("profile complete tip",
            delegate (Json json) {
                json.Name("tipIndex").Value((short)identifier);
            },
            delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes) {
                if(callback != null) {
                    callback(true);
                }
            });
    }
    #endregion

    #region Class restrictions

    /// <summary>
    /// Looks up the match rules for the tier and checks whether the selected leader class is in
    /// their allowed list; on failure the out values are localization keys for a popup, on success
    /// both are null.
    /// </summary>
    public bool MeetsClassRequirementToPlayTownTier(TownTiersIdentifier townTierIdentifier, out string classErrorTitle, out string classErrorMessage) {
        MatchRulesIdentifier matchRuleIdentifier = DataManager.TownTiersModel.GetMatchRules(townTierIdentifier);
        PlayerClassIdentifier[] allowedClasses = DataManager.MatchRulesModel.GetAllowedClasses(matchRuleIdentifier);
        PlayerClassIdentifier classSelected = CharacterCards.LeaderClassSelected.value;

        // Linear search; an empty allowed list always fails.
        for(int i = 0; i < allowedClasses.Length; ++i) {
            if(allowedClasses[i] == classSelected) {
                classErrorTitle = null;
                classErrorMessage = null;
                return true;
            }
        }

        classErrorTitle = "popup_event_start_classlocked_title";
        classErrorMessage = "popup_event_start_classlocked_message";
        return false;
    }
    #endregion

    #region Persistent setting set

    /// <summary>
    /// Stores the selected battle view index on the profile and sends it to the server only when it
    /// differs from the current value.
    /// </summary>
    public void SetSelectedBattleViewIndex(int selectedViewIndex) {
        if(SingleSceneSingleton<PlayerProfile>.Instance.BattleViewIndexSelected.value == selectedViewIndex) {
            return;
        }

        // Set locally before the request, and the reply is ignored, so the local value stands even
        // if the server rejects it.
        SingleSceneSingleton<PlayerProfile>.Instance.BattleViewIndexSelected.value = selectedViewIndex;

        UserData.Execute("profile select gamemode",
            delegate (Json json) {
                json.Name("gamemode").Value(selectedViewIndex);
            },
            delegate (string error, Dictionary<string, ParseNode> recv, List<Dataset.DataChange> changes) {
                // just do nothing
            });
    }
    #endregion

    #region Blocking popups

    /// <summary>
    /// Counts flags that are Detected or Showing across the five blocking states, giving a value
    /// from 0 to 5; Resolved and None do not count.
    /// </summary>
    public int BlockingPopupCount {
        get {
            int count = 0;
            if(isForceUpgrade == ForcePopupState.Detected || isForceUpgrade == ForcePopupState.Showing) {
                count++;
            }
            if(isServerMaintenance == ForcePopupState.Detected || isServerMaintenance == ForcePopupState.Showing) {
                count++;
            }
            if(isDisconnected == ForcePopupState.Detected || isDisconnected == ForcePopupState.Showing) {
                count++;
            }
            if(isDeviceLimit == ForcePopupState.Detected || isDeviceLimit == ForcePopupState.Showing) {
                count++;
            }
            if(isOnOtherDevice == ForcePopupState.Detected || isOnOtherDevice == ForcePopupState.Showing) {
                count++;
            }
            return count;
        }
    }

    /// <summary>
    /// Unlike BlockingPopupCount, a disconnect alone does not end a match; only force upgrade,
    /// maintenance, device limit or another-device login do.
    /// </summary>
    public bool ShouldKillMatchDueToBlockingPopup {
        get {
            if(isForceUpgrade == ForcePopupState.Detected || isForceUpgrade == ForcePopupState.Showing) {
                return true;
            }
            if(isServerMaintenance == ForcePopupState.Detected || isServerMaintenance == ForcePopupState.Showing) {
                return true;
            }
            if(isDeviceLimit == ForcePopupState.Detected || isDeviceLimit == ForcePopupState.Showing) {
                return true;
            }
            if(isOnOtherDevice == ForcePopupState.Detected || isOnOtherDevice == ForcePopupState.Showing) {
                return true;
            }
            return false;
        }
    }
    #endregion
}
