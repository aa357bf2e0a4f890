/*
 * Drives the main menu's screen stack. It waits until the meta game, the scene settings and the
 * menu scene are ready, then pushes the root view, and from then on routes overlaying views, menu
 * popups and the searching view through two navigation controllers while blocking and unblocking
 * the swipe controller. Menu view events (warrants, promo, cross promo and two peddler ads) are
 * registered only after the first switch into the menu template completes, and each event's handle
 * is held until its popup closes. Match starting and private match joining run through
 * SwitchToGame, GameStarter or PrivateGameStarter callbacks and error popups, with isStartingMatch
 * stopping a second start while one is in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FENRIREX;
using GalraTix;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Per-scene singleton that also receives MenuViewEvents callbacks through IMenuViewEventHandler,
/// so it must stay registered with MenuViewEvents only while enabled.
/// </summary>
public class MenuGUIManager : SingleSceneSingleton<MenuGUIManager>, IMenuViewEventHandler
{
    /// <summary>
    /// Key passed to sceneInitializer in Awake (WaitForCompletion) and at the end of
    /// InitializeGUIRoutine (Complete); both calls must use the same string or the scene never
    /// counts this manager as finished.
    /// </summary>
    private const string NAME = "MenuGUIManager";

    #region VARIABLES

    /// <summary>
    /// Full-screen stack: the root view, overlaying views, the searching view, the fame board and,
    /// while a popup is shown, the popup navigation controller itself as a nested entry.
    /// </summary>
    [Header("Navigation Controllers")]
    [SerializeField]
    private TSNavigationController rootNavController;

    /// <summary>
    /// Nested controller pushed onto rootNavController by ShowMenuPopupRoutine; its stack count
    /// being non-zero means a menu popup is open, and only one popup root is set at a time.
    /// </summary>
    [SerializeField]
    private TSNavigationController menuPopupsNavController;

    [Header("View Controllers")]
    [SerializeField]
    private RootViewController rootViewController;

    [SerializeField]
    private PopOverViewController popOverViewController;

    [SerializeField]
    private FriendsPopOverViewController friendsPopOverViewController;

    [SerializeField]
    private TeamSelectViewController teamSelectViewController;

    [SerializeField]
    private TSViewController townTierViewController;

    [SerializeField]
    private TSViewController settingsViewController;

    [SerializeField]
    private FameBoardViewController fameBoardViewController;

    [SerializeField]
    private SearchingViewController searchingViewController;

    [SerializeField]
    private CreateJoinViewController createJoinViewController;

    [SerializeField]
    private PlayerStatsViewController playerStatsViewController;

    [SerializeField]
    private PromotionPopupViewController promotionPopupViewController;

    [SerializeField]
    private PokerCardsViewController pokerCardsViewController;

    [SerializeField]
    private TownRulesViewController townRulesViewController;

    [SerializeField]
    private GangViewController gangViewController;

    [SerializeField]
    private TownViewController townViewController;

    [SerializeField]
    private BattlePlayGameView battlePlayGameView;

    [SerializeField]
    private FriendlyMatchViewController friendlyMatchViewController;

    [SerializeField]
    private NewsPaperViewController newsPaperViewController;

    [SerializeField]
    private WarrantsViewController warrantsViewController;

    [SerializeField]
    private BundleViewController bundleViewController;

    [SerializeField]
    private CrossPromoViewController crossPromoViewController;

    [SerializeField]
    private PeddlerRandomRewardAd peddlerRandomRewardAd;

    [SerializeField]
    private PeddlerOpenStrongboxRewardAd peddlerStrongboxRewardAd;

    [Header("Misc")]
    [SerializeField]
    private EditNamePopup editNamePopupPrefab;

    /// <summary>
    /// Returned by GetNotificationInviteContainer so other code can parent invite notifications
    /// here.
    /// </summary>
    [SerializeField]
    private RectTransform privateMatchInviteContainer;

    /// <summary>
    /// Its active state doubles as the "join in progress" flag checked by StartJoinPrivateGame.
    /// </summary>
    [SerializeField]
    private GameObject privateMatchJoiningOverlay;

    [SerializeField]
    private SwipeController mainSwipeController;

    [SerializeField]
    private SceneInitializer sceneInitializer;

    /// <summary>
    /// Set by SwitchToGame; cleared by the Cancelled and error paths of OnTryStartGameResponse, by
    /// LeavePrivateMatch and by CancelSearch. The Success path leaves it set because the scene is
    /// switched away.
    /// </summary>
    private bool isStartingMatch;

    /// <summary>
    /// Kept from SwitchToGame so a PhotonPlayerDisconnectDuringJoin response can retry with the
    /// same parameters and so the ante analytics can be sent; set to null after the analytics
    /// event.
    /// </summary>
    private GameStartParams cachedStartParams;

    /// <summary>
    /// Non-null while the nickname popup exists; CanNavigateInRoot returns false for as long as it
    /// is set.
    /// </summary>
    private EditNamePopup activeNameChange;
    /// <summary>
    /// Invoked once by HideEditNickname and then cleared.
    /// </summary>
    private Action activeEditNicknameCallback;

    /// <summary>
    /// Every image here is given the current town tier texture whenever LoadMapBackgroundImageForTT
    /// loads a new one.
    /// </summary>
    [SerializeField]
    private List<RawImage> backgroundMapImages = new List<RawImage>();

    /// <summary>
    /// Cached in Awake; its enabled state and its world camera are toggled while a reward view
    /// overlays the menu.
    /// </summary>
    private Canvas canvas;

    /// <summary>
    /// Each handle is non-null from the moment its event is accepted until its popup closes; while
    /// it is set, a second event of the same type is completed immediately instead of shown.
    /// </summary>
    private MenuViewEventHandle peddlerStrongboxRewardAdHandle;
    private MenuViewEventHandle peddlerRandomRewardAdHandle;
    private MenuViewEventHandle warrantsHandle;
    private MenuViewEventHandle startBundlePromoHandle;
    private MenuViewEventHandle crossPromoHandle;

    /// <summary>
    /// Number of overlaying views pushed through PushOverlayingViewOnRoot and not yet popped; the
    /// swipe is blocked on the 0 to 1 step and unblocked on the 1 to 0 step.
    /// </summary>
    private int overlayingViewOnRootCount;

    /// <summary>
    /// Static, so the last loaded tier and texture are shared by every instance; a new instance
    /// asking for the same tier reuses the existing texture without reloading it.
    /// </summary>
    private static TownTiersIdentifier backgroundTownTiersIdentifier;
    private static Texture2D backgroundTownTierTexture;

    #endregion

    #region PROPERTIES

    public PlayerStatsViewController PlayerStatsViewController
    {
        get
        {
            return playerStatsViewController;
        }
    }

    public GangViewController GangViewController
    {
        get
        {
            return gangViewController;
        }
    }

    public TownViewController TownViewController
    {
        get
        {
            return townViewController;
        }
    }

    public BattlePlayGameView BattlePlayGameView
    {
        get
        {
            return battlePlayGameView;
        }
    }

    public bool CanShowWarrants
    {
        get
        {
            if (!CanNavigateInRoot())
            {
                return false;
            }
            ReadOnlyCollection<TSBaseViewController> currentNavigationStack = menuPopupsNavController.NavigationStack;
            if (currentNavigationStack.Contains(bundleViewController))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Contains matches by reference anywhere in the popup stack, so this is false while the bundle
    /// view is on that stack at any depth, not only on top. The properties below follow the same
    /// pattern for their own views.
    /// </summary>
    public bool CanShowBundle
    {
        get
        {
            if (!CanNavigateInRoot())
            {
                return false;
            }
            ReadOnlyCollection<TSBaseViewController> currentNavigationStack = menuPopupsNavController.NavigationStack;
            if (currentNavigationStack.Contains(bundleViewController))
            {
                return false;
            }
            return true;
        }
    }

    public bool CanShowCrossPromo
    {
        get
        {
            if (!CanNavigateInRoot())
            {
                return false;
            }
            ReadOnlyCollection<TSBaseViewController> currentNavigationStack = menuPopupsNavController.NavigationStack;
            if (currentNavigationStack.Contains(crossPromoViewController))
            {
                return false;
            }
            return true;
        }
    }

    public bool CanShowPeddlerRandomRewardAdOnRoot
    {
        get
        {
            if (!CanNavigateInRoot())
            {
                return false;
            }
            ReadOnlyCollection<TSBaseViewController> currentNavigationStack = menuPopupsNavController.NavigationStack;
            if (currentNavigationStack.Contains(peddlerRandomRewardAd))
            {
                return false;
            }
            return true;
        }
    }

    public bool CanShowPeddlerStrongboxRewardAdOnRoot
    {
        get
        {
            if (!CanNavigateInRoot())
            {
                return false;
            }
            ReadOnlyCollection<TSBaseViewController> currentNavigationStack = menuPopupsNavController.NavigationStack;
            if (currentNavigationStack.Contains(peddlerStrongboxRewardAd))
            {
                return false;
            }
            return true;
        }
    }

    #endregion

    #region VARIABLES

    /// <summary>
    /// Becomes true only at the end of InitializeGUIRoutine, after the root view is pushed; segment
    /// changes are ignored until then.
    /// </summary>
    public bool IsInitialized { get; private set; }

    #endregion

    #region METHODS

    /// <summary>
    /// SetInstance must run first so other components can reach the singleton during their own
    /// Awake or Start.
    /// </summary>
    protected override void Awake()
    {
        SetInstance(this);
        canvas = GetComponent<Canvas>();
        // Holds scene completion until InitializeGUIRoutine calls Complete with the same key.
        sceneInitializer.WaitForCompletion(NAME);
        // Subscribed once here rather than in OnEnable, and removed by OnSwitchCompleted after the
        // first switch into the menu template, so the post-switch work runs once per instance.
        GalraTixManager.OnSwitchCompleted += OnSwitchCompleted;
    }

    private void OnEnable()
    {
        // If RewardManager does not exist yet, Start polls for it and subscribes later, so the
        // overlay callback is not missed.
        if (SingleSceneSingleton<RewardManager>.Exists)
        {
            SingleSceneSingleton<RewardManager>.Instance.onRewardViewOverlayStateChanged += OnRewardViewOverlayStateChanged;
        }

        SwipeController.onTargetSegmentChange += SwipeController_TargetSegmentChange;

        // Makes the CommandHandler methods at the end of this class available as commands while
        // the component is enabled.
        Opencoding.CommandHandlerSystem.CommandHandlers.RegisterCommandHandlers(this);
    }

    private void OnDisable()
    {
        if (SingleSceneSingleton<PlayerProfile>.Exists)
        {
            // Removes the subscription that InitializeGUIRoutine adds after loading the first
            // background.
            SingleSceneSingleton<PlayerProfile>.Instance.TownTierSelected.onValueChange -= TownTierSelected_onValueChange;
        }
        if (SingleSceneSingleton<RewardManager>.Exists)
        {
            SingleSceneSingleton<RewardManager>.Instance.onRewardViewOverlayStateChanged -= OnRewardViewOverlayStateChanged;
        }

        SwipeController.onTargetSegmentChange -= SwipeController_TargetSegmentChange;

        Opencoding.CommandHandlerSystem.CommandHandlers.UnregisterCommandHandlers(this);

        // MenuViewEvents may already be gone during teardown; handles are registered by
        // PostSwitchRoutine.
        if (Singleton<MenuViewEvents>.Instance != null)
        {
            Singleton<MenuViewEvents>.Instance.UnregisterHandle(MenuViewEventType.Warrants, this);
            Singleton<MenuViewEvents>.Instance.UnregisterHandle(MenuViewEventType.Promo, this);
            Singleton<MenuViewEvents>.Instance.UnregisterHandle(MenuViewEventType.CrossPromo, this);
            Singleton<MenuViewEvents>.Instance.UnregisterHandle(MenuViewEventType.PeddlerRandomRewardAd, this);
            Singleton<MenuViewEvents>.Instance.UnregisterHandle(MenuViewEventType.PeddlerStrongboxRewardAd, this);
        }
    }

    /// <summary>
    /// The initialization routine runs on its own coroutine, so waiting for RewardManager here does
    /// not delay it.
    /// </summary>
    private IEnumerator Start()
    {
        StartCoroutine(InitializeGUIRoutine());

        if (!SingleSceneSingleton<RewardManager>.Exists)
        {
            while (!SingleSceneSingleton<RewardManager>.Exists)
            {
                yield return null;
            }

            SingleSceneSingleton<RewardManager>.Instance.onRewardViewOverlayStateChanged += OnRewardViewOverlayStateChanged;
        }
    }

    /// <summary>
    /// Waits in a fixed order: MetaGame ready, GalraTixSettings present, the menu scene loaded. It
    /// then runs the disconnect check and the swipe initialization at the same time, and only
    /// afterwards builds the root view.
    /// </summary>
    private IEnumerator InitializeGUIRoutine()
    {
        if (IsInitialized)
        {
            Debug.LogError("GUIManagerIngame::InitializeGUI: Function has been called twice, initialization has already occured!");
            yield break;
        }

        while (!SingleSceneSingleton<MetaGame>.Exists || !SingleSceneSingleton<MetaGame>.Instance.IsReady)
        {
            yield return null;
        }

        while (!SingleSceneSingleton<GalraTixSettings>.Exists)
        {
            yield return null;
        }

        string activeSceneName = SingleSceneSingleton<GalraTixSettings>.Instance.Menu.ActiveScene;
        // The extra frame after the loop is waited only when the scene was not already loaded on
        // the first check.
        if (! GalraTixManager.GetIsSceneLoaded(activeSceneName))
        {
            while (! GalraTixManager.GetIsSceneLoaded(activeSceneName))
            {
                yield return null;
            }

            yield return null;
        }

        bool handledDisconnectedDuringGame = false;
        // The check is started before the swipe controller initialization and its flag is polled
        // afterwards, so the two overlap instead of running one after the other.
        SingleSceneSingleton<MetaGame>.Instance.CheckDisconnectedDuringGame(() =>
        {
            handledDisconnectedDuringGame = true;
        });

        yield return mainSwipeController.Initialize();

        while (!handledDisconnectedDuringGame)
        {
            yield return null;
        }

        // These checks come after all waits; breaking here leaves IsInitialized false and never
        // calls sceneInitializer.Complete for this manager.
        if (rootNavController == null)
        {
            Debug.LogError("GUIManagerIngame::InitializeGUI: Root Navigation Controller is null!");
            yield break;
        }

        if (rootViewController == null)
        {
            Debug.LogError("GUIManagerIngame::InitializeGUI: Menu Navigation Controller is null!");
            yield break;
        }

        rootViewController.NavigationController = rootNavController;

        // When a NavigateToTownTier event is current or upcoming, the root view is pushed with the
        // inverted flag and the town tier view is force-pushed on top with player stats hidden;
        // otherwise the stats view is shown.
        bool shouldSnapToTownTiers = Singleton<MenuViewEvents>.Instance.IsCurrentOrUpcomingEvent(MenuViewEventType.NavigateToTownTier);

        rootViewController.PushNextViewController(!shouldSnapToTownTiers);

        if (shouldSnapToTownTiers)
        {
            SetSupportingViewControllersState(false);
            // Forced, so it bypasses CanNavigateInRoot while the root push may still be in
            // transition.
            PushTownTiersOnRoot(true);
        }
        else
        {
            SetSupportingViewControllersState(true);
        }

        IsInitialized = true;

        // Loads the current tier's background before subscribing, so later changes arrive only
        // through TownTierSelected_onValueChange.
        LoadMapBackgroundImageForTT(SingleSceneSingleton<PlayerProfile>.Instance.TownTierSelected.value);
        SingleSceneSingleton<PlayerProfile>.Instance.TownTierSelected.onValueChange += TownTierSelected_onValueChange;

        // never let the device sleep
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        sceneInitializer.Complete(NAME);
    }
    
    /// <summary>
    /// Ignores switches into any template other than the menu; after the first match it
    /// unsubscribes, so a later return to the menu does not start PostSwitchRoutine again on this
    /// instance.
    /// </summary>
    private void OnSwitchCompleted(SceneGroupTemplate from, SceneGroupTemplate to)
    {
        if (to != SingleSceneSingleton<GalraTixSettings>.Instance.Menu)
        {
            return;
        }

        GalraTixManager.OnSwitchCompleted -= OnSwitchCompleted;

        StartCoroutine(PostSwitchRoutine());
    }

    private IEnumerator PostSwitchRoutine()
    {
        // Handles are registered only after this returns, so this instance receives no menu view
        // events until the warrants check has finished and possibly queued its own Warrants event.
        yield return StartCoroutine(ShowWarrantsIfNeeded());

        Singleton<MenuViewEvents>.Instance.RegisterHandle(MenuViewEventType.Warrants, this);
        Singleton<MenuViewEvents>.Instance.RegisterHandle(MenuViewEventType.Promo, this);
        Singleton<MenuViewEvents>.Instance.RegisterHandle(MenuViewEventType.CrossPromo, this);
        Singleton<MenuViewEvents>.Instance.RegisterHandle(MenuViewEventType.PeddlerRandomRewardAd, this);
        Singleton<MenuViewEvents>.Instance.RegisterHandle(MenuViewEventType.PeddlerStrongboxRewardAd, this);
    }

    /// <summary>
    /// Waits for the root transition plus 0.1 seconds, notes whether a main (not on-demand)
    /// tutorial was running, waits for any tutorial to end, then queues a Warrants event if that
    /// tutorial was main or any quest is complete.
    /// </summary>
    private IEnumerator ShowWarrantsIfNeeded()
    {
        // Wait for transition to complete
        while (rootNavController.IsInTransition)
        {
            yield return null;
        }

        yield return CoroutineUtil.WaitForSeconds(0.1f);

        // Captured before the wait loop below, because once the tutorial ends IsInTutorial is
        // false and the chapter type could no longer be read here.
        bool wasInTutorial = TutorialStepMessenger.IsInTutorial;
        bool wasInMainTutorial = false;

        if (wasInTutorial)
        {
            TutorialChaptersIdentifier currentChapter = Singleton<TutorialStepMessenger>.Instance.CurrentChapter;
            bool isOnDemandTutorial = DataManager.TutorialChaptersModel.GetIsOnDemandTutorial(currentChapter);

            wasInMainTutorial = !isOnDemandTutorial;
        }

        // Wait for tutorials to complete
        while (TutorialStepMessenger.IsInTutorial)
        {
            yield return null;
        }

        List<BPQuest> allQuests = BPQuestManager.Instance.GetAllQuests();
        // A quest counts as complete when Progress reaches Target, for example Progress 3 with
        // Target 3; one such quest is enough.
        bool isAnyQuestCompleted = allQuests.ForAny(q => q.Progress >= q.Target);

        if (wasInMainTutorial || isAnyQuestCompleted)
        {
            Singleton<MenuViewEvents>.Instance.QueueEvent(MenuViewEventType.Warrants);
        }
    }

    /// <summary>
    /// Each event type follows the same rule: if no handle of that type is pending, the handle is
    /// stored and its popup pushed, and the popup's close callback completes it; otherwise the new
    /// handle is completed at once.
    /// </summary>
    public void OnMenuViewEvent(MenuViewEventHandle handle, params object[] args)
    {
        switch (handle.type)
        {
            case MenuViewEventType.Warrants:

                if (warrantsHandle == null)
                {
                    warrantsHandle = handle;
                    PushWarrantsOnRoot();
                }
                else
                {
                    Singleton<MenuViewEvents>.Instance.CompleteHandle(handle, this);
                }

            break;

            case MenuViewEventType.Promo:

                if (startBundlePromoHandle == null)
                {
                    startBundlePromoHandle = handle;
                    PushBundleOnRoot();
                }
                else
                {
                    Singleton<MenuViewEvents>.Instance.CompleteHandle(handle, this);
                }

            break;

            case MenuViewEventType.CrossPromo:

                if (crossPromoHandle == null)
                {
                    crossPromoHandle = handle;
                    PushCrossPromoOnRoot();
                }
                else
                {
                    Singleton<MenuViewEvents>.Instance.CompleteHandle(handle, this);
                }

            break;

            case MenuViewEventType.PeddlerRandomRewardAd:

                if (peddlerRandomRewardAdHandle == null)
                {
                    peddlerRandomRewardAdHandle = handle;
                    PushPeddlerRandomRewardAdOnRoot();
                }
                else
                {
                    Singleton<MenuViewEvents>.Instance.CompleteHandle(handle, this);
                }

            break;

            case MenuViewEventType.PeddlerStrongboxRewardAd:
                if (peddlerStrongboxRewardAdHandle == null)
                {
                    // The slot data must be the first argument; args[0] throws if args is empty,
                    // and a value of another type becomes null through the "as" cast.
                    var slotData = args[0] as StrongboxSlotData;
                    peddlerStrongboxRewardAdHandle = handle;
                    PushPeddlerStrongboxRewardAdOnRoot(slotData);
                }
                else
                {
                    Singleton<MenuViewEvents>.Instance.CompleteHandle(handle, this);
                }
                break;
        }
    }

    #region NAVIGATION HELPERS

    /// <summary>
    /// Only the "yes" button has an action, which quits the application; "no" passes null.
    /// </summary>
    public void RequestQuitGame()
    {
        TSPopup.PushDoubleButtonsMessageLocalized(
            BPPopupPriority.Normal,
            "popup_quitgame_title",
            "popup_quitgame_message",
            "common_yes",
            "common_no",
            delegate () { Application.Quit(); },
            null
        );
    }

    /// <summary>
    /// Marks both navigation controllers together so neither accepts navigation while the other is
    /// moving; true blocks the swipe and false unblocks it.
    /// </summary>
    public void SetNavigationInTransition(bool state)
    {
        rootNavController.SetIsInTransition(state);
        menuPopupsNavController.SetIsInTransition(state);

        if (state)
        {
            mainSwipeController.Block();
        }
        else
        {
            mainSwipeController.Unblock();
        }
    }

    #endregion

    /// <summary>
    /// Hides the menu canvas and its world camera while a reward view covers the menu, and disables
    /// the swipe's view controllers until the overlay ends; canvas.worldCamera must be set.
    /// </summary>
    private void OnRewardViewOverlayStateChanged(bool isRewardViewOverlaying)
    {
        canvas.enabled = !isRewardViewOverlaying;
        canvas.worldCamera.enabled = !isRewardViewOverlaying;

        if (isRewardViewOverlaying)
        {
            mainSwipeController.DisableViewControllers();
        }
        else
        {
            mainSwipeController.EnableViewControllers();
        }
    }

    private void TownTierSelected_onValueChange(PlayerProfile source, TownTiersIdentifier oldValue,
        TownTiersIdentifier newValue)
    {
        LoadMapBackgroundImageForTT(newValue);
    }
    
    /// <summary>
    /// Maps each swipe segment to its analytics screen name. Team select and play advance the
    /// tutorial only if the current step is the button with that name, and casino and crew may
    /// start an on-demand tutorial chapter.
    /// </summary>
    private void SwipeController_TargetSegmentChange(int targetSegment)
    {
        if (!IsInitialized)
        {
            return;
        }

        switch (targetSegment)
        {
            case (int)MenuSegment.Casino:
                MetaGame.Tutorial.TriggerOnDemandTutorial(TutorialChaptersIdentifier.ODCasino);
                MetaAnalytics.SetUIScreen("casino");
                break;
            case (int)MenuSegment.TeamSelect:
                if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetIsButton("Classes"))
                {
                    Singleton<TutorialStepMessenger>.Instance.NextStep();
                }
                MetaAnalytics.SetUIScreen("teamselect");
                break;
            case (int)MenuSegment.Play:
                if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetIsButton("Battle"))
                {
                    Singleton<TutorialStepMessenger>.Instance.NextStep();
                }
                MetaAnalytics.SetUIScreen("battle");
                break;
            case (int)MenuSegment.Crew:
                MetaGame.Tutorial.TriggerOnDemandTutorial(TutorialChaptersIdentifier.ODDirectMatch);
                MetaAnalytics.SetUIScreen("gang");
                break;
            case (int)MenuSegment.More:
                // More tabs in TownView are in separate analytics
                MetaAnalytics.SetUIScreen(TownViewController.SelectedTabName);
                break;
        }
    }

    /// <summary>
    /// Ignored during a root transition. With entries on the stack, the top view is replaced; on an
    /// empty stack, the view is pushed. The overlay count and swipe block are not changed.
    /// </summary>
    public void PopAndPushOnNavigation(TSViewController viewController)
    {
        if (rootNavController.IsInTransition)
        {
            return;
        }

        if (rootNavController.NavigationStackCount > 0)
        {
            rootNavController.PopAndPushViewController(viewController);
        }
        else
        {
            rootNavController.PushViewController(viewController);
        }
    }

    #region PUBLIC_METHODS

    /// <summary>
    /// Only the player stats view is toggled; the transition and the enable or disable call are
    /// always made as a pair.
    /// </summary>
    private void SetSupportingViewControllersState(bool enabled)
    {
        if (enabled)
        {
            playerStatsViewController.StartTransitionIn(false);
            playerStatsViewController.OnViewEnabled();
        }
        else
        {
            playerStatsViewController.StartTransitionOut(false);
            playerStatsViewController.OnViewDisabled();
        }
    }

    /// <summary>
    /// Root navigation is refused when the controller is missing, blocked or moving, or while the
    /// nickname popup is open. Most push and show methods return early when this is false.
    /// </summary>
    public bool CanNavigateInRoot()
    {
        if (rootNavController == null)
        {
            return false;
        }

        if (rootNavController.IsNavigationBlocked)
        {
            return false;
        }

        if (rootNavController.IsInTransition)
        {
            return false;
        }

        if (activeNameChange != null)
        {
            return false;
        }

        return true;
    }

    #region GAME START

    /// <summary>
    /// Ignored while a start is already in progress. Otherwise it caches the parameters, lets the
    /// device sleep again, hides player stats, blocks the swipe, shows the searching view and then
    /// starts the game, picking the best Photon region first when none is set.
    /// </summary>
    public void SwitchToGame(GameStartParams data)
    {
        if (isStartingMatch)
        {
            return;
        }

        if (!SingleSceneSingleton<MetaGame>.Exists)
        {
            Debug.LogError("Cannot start game because MetaGame doesn't exist!");
            return;
        }

        cachedStartParams = data;

        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        isStartingMatch = true;

        SetSupportingViewControllersState(false);
        mainSwipeController.Block();

        MetaAnalytics.SetUIScreen("searching");
        searchingViewController.OnGameSearchEvent(SearchState.SearchingForPlayers);
        // A town tier takes precedence over a game event when both are set; with neither, the
        // searching view gets no data.
        if (data.TownTiersIdentifier != TownTiersIdentifier.None)
        {
            searchingViewController.SetData(data.TownTiersIdentifier);
        }
        else if (data.GameEventIdentifier != GameEventIdentifier.None)
        {
            searchingViewController.SetData(data.GameEventIdentifier);
        }
        rootNavController.PushViewController(searchingViewController);

        // A region of -1 means none chosen; the ping callback stores the best region in the
        // parameters before starting.
        if (data.PhotonRegion == -1)
        {
            NetworkPingPhotonRegions.GetBestPhotonRegion(
                delegate(CloudRegionCode code)
                {
                    data.SetPhotonRegion(code);
                    TryStartGame(data);
                }
            );
        }
        else
        {
            TryStartGame(data);
        }
    }

    /// <summary>
    /// The optional delay is in seconds; the retry path in OnTryStartGameResponse passes 1.
    /// </summary>
    private Coroutine TryStartGame(GameStartParams data, float timeDelay = 0)
    {
        return StartCoroutine(TryStartGameRoutine(data, timeDelay));
    }

    private IEnumerator TryStartGameRoutine(GameStartParams data, float timeDelay)
    {
        yield return CoroutineUtil.WaitForSeconds(timeDelay);

        GameStarter.TryStartGame(data, OnTryStartGameResponse);
    }

    #endregion

    #region OVERLAYING VIEWS

    /// <summary>
    /// With forced set to true, this is pushed even when CanNavigateInRoot is false; it is always
    /// pushed without animation.
    /// </summary>
    public void PushTownTiersOnRoot(bool forced)
    {
        MetaAnalytics.SetUIScreen("townTierSelect");
        PushOverlayingViewOnRoot(townTierViewController, forced, false);
    }

    public void PushSettingsOnRoot()
    {
        MetaAnalytics.SetUIScreen("settings");
        PushOverlayingViewOnRoot(settingsViewController, false, false);
    }

    /// <summary>
    /// The analytics screen name depends on whether the player is already in a private lobby; when
    /// not in one, player stats are shown again after the overlay push has hidden them.
    /// </summary>
    public void PushCreateFriendlyMatch()
    {
        if (SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.IsInLobby)
        {
            MetaAnalytics.SetUIScreen("createMatch");
        }
        else
        {
            MetaAnalytics.SetUIScreen("createMatchInfo");
        }

        PushOverlayingViewOnRoot(friendlyMatchViewController, false, false);

        if (!SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.IsInLobby)
        {
            SetSupportingViewControllersState(true);
        }
    }

    public void PushNewsPaperOnRoot()
    {
        if (!CanNavigateInRoot())
        {
            return;
        }

        MetaAnalytics.SetUIScreen("newsPaper");
        // No completion callback, so nothing is done when the newspaper closes.
        StartCoroutine(ShowMenuPopupRoutine(newsPaperViewController));
    }

    public void PushWarrantsOnRoot()
    {
        Debug.Log("1");
        if (!CanNavigateInRoot())
        {
            return;
        }

        Debug.Log("2");
        // Checked in addition to CanNavigateInRoot, to avoid stacking on a view already in the
        // popup stack.
        if (!MenuGUIManager.Instance.CanShowWarrants)
        {
            return;
        }

        Debug.Log("3");
        MetaAnalytics.SetUIScreen("warrants");
        // The callback runs when the popup has closed, not when it opens. When this method is
        // called directly, no handle is stored and nothing is completed.
        StartCoroutine(ShowMenuPopupRoutine(warrantsViewController, () =>
        {
            if (warrantsHandle != null)
            {
                Singleton<MenuViewEvents>.Instance.CompleteHandle(warrantsHandle, this);
                warrantsHandle = null;
            }
        }));
    }

    public void PushPeddlerStrongboxRewardAdOnRoot(StrongboxSlotData slotData)
    {
        if (!CanNavigateInRoot())
        {
            return;
        }

        if (!MenuGUIManager.Instance.CanShowPeddlerStrongboxRewardAdOnRoot)
        {
            return;
        }
        // The slot data is written into the popup before it is shown, so the popup reads it when
        // it opens.
        peddlerStrongboxRewardAd.data.value = slotData;
        MetaAnalytics.SetUIScreen("PeddlerStrongboxRewardAd");
        StartCoroutine(ShowMenuPopupRoutine(peddlerStrongboxRewardAd, () =>
        {
            if (peddlerStrongboxRewardAdHandle != null)
            {
                Singleton<MenuViewEvents>.Instance.CompleteHandle(peddlerStrongboxRewardAdHandle, this);
                peddlerStrongboxRewardAdHandle = null;
            }
        }));
    }

    public void PushPeddlerRandomRewardAdOnRoot()
    {
        if (!CanNavigateInRoot())
        {
            return;
        }

        if (!MenuGUIManager.Instance.CanShowPeddlerRandomRewardAdOnRoot)
        {
            return;
        }

        MetaAnalytics.SetUIScreen("PeddlerRandomRewardAd");
        StartCoroutine(ShowMenuPopupRoutine(peddlerRandomRewardAd, () =>
        {
            if (peddlerRandomRewardAdHandle != null)
            {
                Singleton<MenuViewEvents>.Instance.CompleteHandle(peddlerRandomRewardAdHandle, this);
                peddlerRandomRewardAdHandle = null;
            }
        }));
    }

    public void PushBundleOnRoot()
    {
        if (!CanNavigateInRoot())
        {
            return;
        }

        if (!MenuGUIManager.Instance.CanShowBundle)
        {
            return;
        }

        MetaAnalytics.SetUIScreen("bundle");
        StartCoroutine(ShowMenuPopupRoutine(bundleViewController, () =>
        {
            if (startBundlePromoHandle != null)
            {
                Singleton<MenuViewEvents>.Instance.CompleteHandle(startBundlePromoHandle, this);
                startBundlePromoHandle = null;
            }
        }));
    }

    public void PushCrossPromoOnRoot()
    {
        if (!CanNavigateInRoot())
        {
            return;
        }

        if (!MenuGUIManager.Instance.CanShowCrossPromo)
        {
            return;
        }

        MetaAnalytics.SetUIScreen("crosspromo");
        StartCoroutine(ShowMenuPopupRoutine(crossPromoViewController, () =>
        {
            if (crossPromoHandle != null)
            {
                Singleton<MenuViewEvents>.Instance.CompleteHandle(crossPromoHandle, this);
                crossPromoHandle = null;
            }
        }));
    }

    public void ShowClassDetails(PlayerClassIdentifier identifier)
    {
        if (!CanNavigateInRoot())
        {
            return;
        }

        teamSelectViewController.ShowClassDetails(identifier);
    }

    public void HideClassDetails()
    {
        if (!CanNavigateInRoot())
        {
            return;
        }

        teamSelectViewController.HideClassDetails(true);
    }

    public void EnableTeamChooseMode(PlayerClassIdentifier identifier)
    {
        if (!CanNavigateInRoot())
        {
            return;
        }

        teamSelectViewController.EnableSelectionMode(identifier);
    }

    public void PushFameBoardViewController(GameEventIdentifier eventIdentifier)
    {
        if (!CanNavigateInRoot())
        {
            return;
        }

        MetaAnalytics.SetUIScreen("fameBoard");
        fameBoardViewController.SetSource(eventIdentifier);
        rootNavController.PushViewController(fameBoardViewController, false);
    }

    #endregion

    #region ROOT VIEW CONTROLLER

    /// <summary>
    /// Example: with count 0 the swipe is blocked and the count becomes 1; a second push makes it 2
    /// without blocking again. Player stats are hidden on every push.
    /// </summary>
    public void PushOverlayingViewOnRoot(TSViewController viewController, bool forced, bool animated = true)
    {
        if (!forced && !CanNavigateInRoot())
        {
            return;
        }

        if (overlayingViewOnRootCount == 0)
        {
            mainSwipeController.Block();
        }
        overlayingViewOnRootCount++;

        SetSupportingViewControllersState(false);
        rootNavController.PushViewController(viewController, animated);
    }

    /// <summary>
    /// Ignored when navigation is refused or nothing is counted, so extra pops cannot unblock the
    /// swipe. From 2 to 1, stats stay hidden; from 1 to 0, stats are shown and the swipe is
    /// unblocked.
    /// </summary>
    public void PopOverlayingViewOnRoot(bool animated = true)
    {
        if (!CanNavigateInRoot())
        {
            return;
        }

        if (overlayingViewOnRootCount <= 0)
        {
            return;
        }

        overlayingViewOnRootCount--;
        if (overlayingViewOnRootCount == 0)
        {
            SetSupportingViewControllersState(true);
            mainSwipeController.Unblock();
        }
        else
        {
            SetSupportingViewControllersState(false);
        }
        rootNavController.PopViewController(animated);
    }

    #endregion

    #region MENU POPUPS

    /// <summary>
    /// Returns null instead of a coroutine when navigation is refused; otherwise the returned
    /// coroutine finishes only after the popup has closed.
    /// </summary>
    public Coroutine ShowPromotionPopup(PlayerClassIdentifier identifier)
    {
        if (!CanNavigateInRoot())
        {
            return null;
        }

        MetaAnalytics.SetUIScreen("promotion");
        promotionPopupViewController.SetClass(identifier);

        return StartCoroutine(ShowMenuPopupRoutine(promotionPopupViewController));
    }

    public Coroutine ShowPokerCardsPopup()
    {
        if (!CanNavigateInRoot())
        {
            return null;
        }

        MetaAnalytics.SetUIScreen("pokercards");
        return StartCoroutine(ShowMenuPopupRoutine(pokerCardsViewController));
    }

    public Coroutine ShowTownRulesPopup(string bannerName, MatchRulesIdentifier matchRulesIdentifier)
    {
        if (!CanNavigateInRoot())
        {
            return null;
        }

        MetaAnalytics.SetUIScreen("townrules");
        townRulesViewController.SetData(bannerName, matchRulesIdentifier);
        return StartCoroutine(ShowMenuPopupRoutine(townRulesViewController));
    }

    public Coroutine ShowPopOver(PopOverViewData data, Action<List<long>> onOptionsSelected)
    {
        if (!CanNavigateInRoot())
        {
            return null;
        }

        popOverViewController.SetData(data, onOptionsSelected);
        return StartCoroutine(ShowMenuPopupRoutine(popOverViewController));
    }

    public Coroutine ShowFriendsPopOver(Action<long, string> onFriendSelected)
    {
        if (!CanNavigateInRoot())
        {
            return null;
        }

        friendsPopOverViewController.SetCallback(onFriendSelected);
        return StartCoroutine(ShowMenuPopupRoutine(friendsPopOverViewController));
    }

    /// <summary>
    /// Pops the whole popup controller off the root without animation; ShowMenuPopupRoutine then
    /// sees an empty stack and runs its own cleanup and callback.
    /// </summary>
    public void PopActiveMenuPopups()
    {
        if (menuPopupsNavController.NavigationStackCount == 0 || menuPopupsNavController.IsInTransition)
        {
            return;
        }
        menuPopupsNavController.PopNavigationController(false);
        SwipeController.activeController.Unblock();
    }

    /// <summary>
    /// Blocks the swipe, waits out any popup transition, closes an already open popup with
    /// animation, then pushes the popup controller with vc as its root. It keeps waiting until the
    /// popup stack is empty and both controllers are at rest, then clears the root, unblocks and
    /// calls onFinished.
    /// </summary>
    private IEnumerator ShowMenuPopupRoutine(TSViewController vc, Action onFinished = null)
    {
        SwipeController.activeController.Block();

        while (menuPopupsNavController.IsInTransition)
        {
            yield return null;
        }

        if (menuPopupsNavController.NavigationStackCount != 0)
        {
            yield return menuPopupsNavController.PopNavigationController(true);
        }

        // Must be assigned before the push, because the nested controller is pushed with this as
        // its first view.
        menuPopupsNavController.rootViewController = vc;
        yield return rootNavController.PushNavigationController(menuPopupsNavController, false, true);

        while (menuPopupsNavController.NavigationStackCount != 0 || menuPopupsNavController.IsInTransition)
        {
            yield return null;
        }

        while (rootNavController.IsInTransition)
        {
            yield return null;
        }

        // Cleared so the next ShowMenuPopupRoutine call starts from an empty popup root.
        menuPopupsNavController.rootViewController = null;
        SwipeController.activeController.Unblock();

        if (onFinished != null)
        {
            onFinished();
        }
    }

    #endregion

    #region MATCH CREATION/JOINING

    /// <summary>
    /// PopAndPush replaces the current top view, so the overlay count stays as it was.
    /// </summary>
    public void PushCreateJoinViewFromOverlayingView()
    {
        MetaAnalytics.SetUIScreen("createJoinMatchLobby");

        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        SetSupportingViewControllersState(false);
        createJoinViewController.ReloadTownView();

        rootNavController.PopAndPushViewController(createJoinViewController, false);
    }

    /// <summary>
    /// Always hides the joining overlay first. On failure it unblocks the swipe and shows a generic
    /// error. On success the town view is reloaded before the forced overlay push, then the swipe
    /// blocked by StartJoinPrivateGame is released.
    /// </summary>
    private void OnTryJoinGameResponse(MultiplayerResponseType responseType)
    {
        Debug.Log("OnTryJoinGameResponse: " + responseType);
        GUIUtil.SetActive(privateMatchJoiningOverlay, false);

        if (responseType != MultiplayerResponseType.Success)
        {
            mainSwipeController.Unblock();

            TSPopup.PushOkButtonMessageLocalized(
                BPPopupPriority.Normal,
                "popup_genericerror_title",
                "popup_genericerror_message",
                delegate() { }
            );

            return;
        }

        MetaAnalytics.SetUIScreen("createJoinMatchLobby");
        SetSupportingViewControllersState(false);

        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        // we must fetch data, so province updates correctly
        createJoinViewController.ReloadTownView();
        PushOverlayingViewOnRoot(createJoinViewController, true, true);

        mainSwipeController.Unblock();
    }

    public void StartJoinPrivateGame(ServerGameInvite inviteData)
    {
        // The active overlay marks a join already in progress, so repeated taps do not start a
        // second join.
        if (privateMatchJoiningOverlay.activeSelf)
        {
            return;
        }

        GUIUtil.SetActive(privateMatchJoiningOverlay, true);
        mainSwipeController.Block();

        PrivateGameStarter.Instance.JoinGame(inviteData, OnTryJoinGameResponse);
    }

    #endregion

    #region DURING PRIVATE MATCH

    /// <summary>
    /// Clears the start flag, then pops one overlaying view; the pop is dropped if root navigation
    /// is refused at that moment.
    /// </summary>
    public void LeavePrivateMatch()
    {
        isStartingMatch = false;

        PopOverlayingViewOnRoot(true);
    }

    public void PrivateMatchShowSearching()
    {
        searchingViewController.OnGameSearchEvent(SearchState.StartingGame);
        rootNavController.PushViewController(searchingViewController);
    }

    /// <summary>
    /// Pops only when the searching view is on top, so it never removes another view.
    /// </summary>
    public void PrivateMatchHideSearching()
    {
        if (rootNavController.LocalTopViewController == searchingViewController)
        {
            rootNavController.PopViewController();
        }
    }

    #endregion    

    #region SEARCHING/MATCHMAKING 

    /// <summary>
    /// Success switches to the tutorial or game template; Cancelled removes the searching view and
    /// restores the menu; a remote player leaving during join retries after 1 second with the
    /// cached parameters; any other result shows an error popup. The ante analytics below run after
    /// every branch.
    /// </summary>
    private void OnTryStartGameResponse(MultiplayerResponseType responseType)
    {
        if (responseType == MultiplayerResponseType.Success)
        {
            BPLoadProgressor.StartLoad("Game");

            if (TutorialStepMessenger.IsInTutorial)
            {
                GalraTixManager.SwitchToTemplate(GalraTixSettings.Current, SingleSceneSingleton<GalraTixSettings>.Instance.Tutorial, "GUI_LoadingScreenPlayerIntro");
            }
            else
            {
                GalraTixManager.SwitchToTemplate(GalraTixSettings.Current, SingleSceneSingleton<GalraTixSettings>.Instance.Game, "GUI_LoadingScreenPlayerIntro");
            }
        }
        else if (responseType == MultiplayerResponseType.Cancelled)
        {
            if (rootNavController.LocalTopViewController == searchingViewController)
            {
                rootNavController.PopViewController();
            }

            SetSupportingViewControllersState(true);
            mainSwipeController.Unblock();

            isStartingMatch = false;
        }
        else if (responseType == MultiplayerResponseType.PhotonPlayerDisconnectDuringJoin)
        {
            searchingViewController.OnGameSearchEvent(SearchState.ErrorRemotePlayerLeft);
            // isStartingMatch stays true during the retry, so SwitchToGame keeps refusing new
            // starts.
            TryStartGame(cachedStartParams, 1f);
        }
        else
        {
            Debug.LogError("OnTryStartGameResponse: Failed to start, error message: " + responseType);

            // Captured now so the popup callback acts on the tutorial state at failure time, not
            // when the button is pressed.
            bool isInTutorial = TutorialStepMessenger.IsInTutorial;
            string popupTitle;
            string popupMessage;
            string buttonTitle;
            if (isInTutorial)
            {
                popupTitle = "popup_photon_disconnect_tutorial_title";
                popupMessage = "popup_photon_disconnect_tutorial_message";
                buttonTitle = "popup_photon_disconnect_tutorial_tomenu_button";
            }
            else
            {
                popupTitle = "popup_genericerror_title";
                popupMessage = "popup_genericerror_message";
                buttonTitle = "common_ok";
            }

            TSPopup.PushSingleButtonMessageLocalized(
                BPPopupPriority.Normal,
                popupTitle,
                popupMessage,
                buttonTitle,
                delegate() {
                    if (isInTutorial)
                    {
                        Singleton<TutorialStepMessenger>.Instance.ForceStopTutorial();

                        // Force reload
                        GalraTix.LaunchSceneScript.ReloadTemplatePostInitialize(this, false);
                    }
                    else
                    {
                        if (rootNavController.LocalTopViewController == searchingViewController)
                        {
                            rootNavController.PopViewController();
                        }

                        SetSupportingViewControllersState(true);
                        mainSwipeController.Unblock();

                        isStartingMatch = false;
                    }
                }
            );
        }

        if (cachedStartParams != null)
        {
            MatchAnteIdentifier matchAnteIdentifier;
            if (cachedStartParams.TownTiersIdentifier != TownTiersIdentifier.None)
            {
                matchAnteIdentifier = DataManager.TownTiersModel.GetMatchAnteForId(cachedStartParams.TownTiersIdentifier);
            }
            else if (cachedStartParams.GameEventIdentifier != GameEventIdentifier.None)
            {
                // Example: with index 2 and three cost antes, costAntes[2] is used; with index 5,
                // it falls back to costAntes[0].
                int multiplierIndex = cachedStartParams.GameEventMultiplierIndex;
                MatchAnteIdentifier[] costAntes = DataManager.GameEventModel.GetCostAntes(cachedStartParams.GameEventIdentifier);
                if (multiplierIndex < costAntes.Length)
                {
                    matchAnteIdentifier = costAntes[multiplierIndex];
                }
                else
                {
                    matchAnteIdentifier = costAntes[0];
                }
            }
            else
            {
                matchAnteIdentifier = MatchAnteIdentifier.None;
            }

            int antes = DataManager.MatchAnteModel.GetMatchAnte(matchAnteIdentifier);

            // The product is left empty and the cost is the ante in gold; the purchase is reported
            // as successful only for a Success response.
            AnalyticsProduct product = new AnalyticsProduct();
            AnalyticsProduct cost = new AnalyticsProduct();

            cost.AddVirtualCurrency(BPCurrencyType.Gold, antes);

            MetaAnalytics.SendPurchaseEvent(responseType == MultiplayerResponseType.Success, "matchante", product, cost);

            cachedStartParams = null;
        }
    }

    /// <summary>
    /// Clears the start flag, restores NeverSleep and asks GameStarter to cancel with an empty
    /// callback; the searching view is removed by the Cancelled branch of OnTryStartGameResponse
    /// when that response arrives.
    /// </summary>
    public void CancelSearch()
    {
        isStartingMatch = false;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        if (SingleSceneSingleton<GameStarter>.Exists)
        {
            Action<string> callback = delegate (string res)
            {
            };

            SingleSceneSingleton<GameStarter>.Instance.CancelMatchmake(callback);
        }
    }

    #endregion

    /// <summary>
    /// The popup is created under this transform and moved to the last sibling so it draws above
    /// the other menu UI; while it exists, CanNavigateInRoot returns false.
    /// </summary>
    public void ShowEditNickname(Action onFinished)
    {
        activeEditNicknameCallback = onFinished;

        activeNameChange = Instantiate(editNamePopupPrefab, transform) as EditNamePopup;

        activeNameChange.transform.SetAsLastSibling();

        SwipeController.activeController.Block();
    }

    /// <summary>
    /// The popup is destroyed and its field cleared before the callback runs, so the callback can
    /// already navigate; the callback is used once and then cleared.
    /// </summary>
    public void HideEditNickname()
    {
        SwipeController.activeController.Unblock();

        if (activeNameChange != null)
        {
            Destroy(activeNameChange.gameObject);
            activeNameChange = null;
        }

        if (activeEditNicknameCallback != null)
        {
            activeEditNicknameCallback();
            activeEditNicknameCallback = null;
        }
    }

    /// <summary>
    /// Skips the work when the tier is already loaded. Otherwise it unloads the previous texture
    /// and builds the resource name from the tier's map identifier in lower case, so an identifier
    /// printed as Foo gives "mapbackground_foo". It then applies the 1024 texture to every
    /// registered image.
    /// </summary>
    public void LoadMapBackgroundImageForTT(TownTiersIdentifier townTierIdentifier)
    {
        if (townTierIdentifier == backgroundTownTiersIdentifier)
        {
            return;
        }

        backgroundTownTiersIdentifier = townTierIdentifier;

        if (backgroundTownTierTexture != null)
        {
            // Unloaded before the new load so the old texture does not stay in memory next to the
            // new one.
            Resources.UnloadAsset(backgroundTownTierTexture);
            backgroundTownTierTexture = null;
        }

        MapIdentifier mapIdentifier = DataManager.TownTiersModel.GetMapBackgroundIdentifier(townTierIdentifier);
        string iconName = "mapbackground_" + mapIdentifier.ToString().ToLowerInvariant();

        backgroundTownTierTexture = IconBundle.LoadIconTexture(IconFolderTypes.MapBackgrounds, IconSizeTypes.X1024, iconName);

        foreach (RawImage backgroundMapImage in backgroundMapImages)
        {
            backgroundMapImage.SetImageTexture(backgroundTownTierTexture);
        }
    }

    /// <summary>
    /// The current texture is applied right away so an image registered later matches the others;
    /// it also receives every later tier change.
    /// </summary>
    public void AddToBackgroundImages(RawImage backgroundImage)
    {
        backgroundImage.SetImageTexture(backgroundTownTierTexture);
        backgroundMapImages.Add(backgroundImage);
    }

    /// <summary>
    /// Callers should remove images that are about to be destroyed, because later tier changes
    /// write to every entry still in the list.
    /// </summary>
    public void RemoveFromBackgroundImages(RawImage backgroundImage)
    {
        backgroundMapImages.Remove(backgroundImage);
    }

    public RectTransform GetNotificationInviteContainer()
    {
        return privateMatchInviteContainer;
    }

    #endregion

    #endregion

    #region COMMAND HANDLER

    #region Commands

    /// <summary>
    /// Registered as a command through RegisterCommandHandlers in OnEnable; it takes the same start
    /// path as OfflineGameStartMap, without forcing a map.
    /// </summary>
    [Opencoding.CommandHandlerSystem.CommandHandler]
    private void OfflineGameStart()
    {
        OfflineGame();
    }

    [Opencoding.CommandHandlerSystem.CommandHandler]
    private void OfflineGameStartMap(MapIdentifier mapIdentifier)
    {
        // The forced map is stored in a static field on MatchRulesModel before the start, so it is
        // set before any match rules are read.
        MatchRulesModel.forcedMapIdentifier = mapIdentifier;
        OfflineGame();
    }

    #endregion

    #region Helper Methods

    /// <summary>
    /// Builds start parameters from the selected town tier and checks gold against that tier's
    /// ante. For example, 50 gold against an ante of 100 shows a popup and stops; otherwise the
    /// normal SwitchToGame path runs.
    /// </summary>
    private void OfflineGame()
    {
        TownTiersIdentifier townTierSelected = SingleSceneSingleton<PlayerProfile>.Instance.TownTierSelected.value;
        var startParams = new GameStartParams(townTierSelected, false);

        MatchAnteIdentifier matchAnteIdentifier = DataManager.TownTiersModel.GetMatchAnteForId(townTierSelected);
        int matchAnte = DataManager.MatchAnteModel.GetMatchAnte(matchAnteIdentifier);
        if (SingleSceneSingleton<PlayerProfile>.Instance.Gold.value < matchAnte)
        {
            string message = $"You need to pay an ante of {matchAnte} to play!";
            TSPopup.PushOkButtonMessage(BPPopupPriority.Normal, "NO GOLD", message, null);
            return;
        }

        MenuGUIManager.Instance.SwitchToGame(startParams);
    }

    #endregion

    #endregion

}
