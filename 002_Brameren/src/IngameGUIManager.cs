/*
 * Drives the in-game UI. When a scene switch into the game or tutorial group completes, it
 * preloads the match-end results view and pushes the root view's first child. After that, pause,
 * score and end-game screens are shown by making the chosen view the root of the sub navigation
 * controller and pushing that controller onto the root one. isLeavingScene is set by SwitchToMenu
 * or by any switch that starts from an existing template; it stops repeat leave requests and the
 * per-frame check that disconnects from the match when a blocking popup calls for it. Reward
 * overlay changes hide or show this canvas and its camera.
 */
using System.Collections;
using FENRIREX;
using UnityEngine;
using UnityEngine.EventSystems;

public class IngameGUIManager : SingleSceneSingleton<IngameGUIManager>
{
    [Header("Navigation Controllers")]
    [SerializeField]
    private TSNavigationController rootNavController;
    [SerializeField]
    private TSNavigationController subNavController;

    [Header("View Controllers")]
    [SerializeField]
    private RootViewController rootViewController;
    [SerializeField]
    private HUDViewController hudViewController;
    [SerializeField]
    private PauseViewController pauseVC;
    [SerializeField]
    private ResultsViewController resultsVC;
    [SerializeField]
    private ResultsMatchEndView resultsMatchEndView;
    [SerializeField]
    private TSGraphicRaycaster graphicsRaycaster;

    /// <summary>
    /// Cached in Awake and toggled, along with its world camera, while a reward overlay is shown.
    /// </summary>
    private Canvas canvas;

    /// <summary>
    /// ShowEndGameScreen passes this to the results view as it stands, so it has to be filled in
    /// before that call.
    /// </summary>
    public ResultViewData endgameResultViewData;

    /// <summary>
    /// isInitialized guards InitializeGUI. didDisconnectFromMatch makes the blocking-popup
    /// disconnect in Update happen at most once.
    /// </summary>
    private bool isInitialized;
    private bool isLeavingScene;
    private bool didDisconnectFromMatch;

    public HUDViewController HUDViewController
    {
        get
        {
            return hudViewController;
        }
    }

    public ResultsViewController ResultsVC
    {
        get
        {
            return resultsVC;
        }
    }

    /// <summary>
    /// Set by ShowEndGameScreen and cleared when ShowSubViewControllerRoutine finishes with the
    /// results view, so a score screen that closes also clears it.
    /// </summary>
    public bool IsShowingEndGameResults { get; private set; }

    protected override void Awake()
    {
        // Registers in Awake, so other objects can reach the instance from their own Start
        // methods.
        SetInstance(this);
        canvas = GetComponent<Canvas>();
    }

    private void Start()
    {
        GalraTix.GalraTixManager.OnSwitchStarted += OnSwitchStarted;
        GalraTix.GalraTixManager.OnSwitchCompleted += OnSwitchCompleted;
        SingleSceneSingleton<RewardManager>.Instance.onRewardViewOverlayStateChanged += OnRewardViewOverlayStateChanged;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GalraTix.GalraTixManager.OnSwitchStarted -= OnSwitchStarted;
        GalraTix.GalraTixManager.OnSwitchCompleted -= OnSwitchCompleted;
        // Checks Exists before unsubscribing, so teardown still works if the RewardManager has
        // already gone.
        if (SingleSceneSingleton<RewardManager>.Exists)
        {
            SingleSceneSingleton<RewardManager>.Instance.onRewardViewOverlayStateChanged -= OnRewardViewOverlayStateChanged;
        }
    }

    private void OnSwitchCompleted(GalraTix.SceneGroupTemplate fromTemplate, GalraTix.SceneGroupTemplate toTemplate)
    {
        // Unsubscribes at once, so only the first completed switch is handled; a later switch into
        // the game does not initialize the GUI again.
        GalraTix.GalraTixManager.OnSwitchCompleted -= OnSwitchCompleted;

        var sceneSettings = SingleSceneSingleton<GalraTixSettings>.Instance;

        if (toTemplate == sceneSettings.Game || toTemplate == sceneSettings.Tutorial)
        {
            InitializeGUI();
        }
    }

    public void InitializeGUI()
    {
        if (isInitialized)
        {
            Debug.LogError("GUIManagerIngame::InitializeGUI: Function has been called twice, initialization " +
                "has already occured!");
            return;
        }

        if (!rootNavController)
        {
            Debug.LogError("GUIManagerIngame::InitializeGUI: Root Navigation Controller is null!");
            return;
        }

        // The preload runs before the root view check, so a missing root view controller still
        // leaves the results view preloaded while isInitialized stays false.
        resultsMatchEndView.PreLoad();

        if (!rootViewController)
        {
            Debug.LogError("GUIManagerIngame::InitializeGUI: Menu Navigation Controller is null!");
            return;
        }

        rootViewController.PushNextViewController();

        // Set only after the first view is pushed, so any early return leaves a later call free to
        // retry.
        isInitialized = true;
    }

    /// <summary>
    /// Navigation is allowed only when the root controller exists and is neither blocked nor
    /// mid-transition.
    /// </summary>
    public bool CanNavigateInRoot()
    {
        if (!rootNavController)
        {
            return false;
        }
        else if (rootNavController.IsNavigationBlocked)
        {
            return false;
        }
        else if (rootNavController.IsInTransition)
        {
            return false;
        }

        return true;
    }

    public Coroutine ShowPauseScreen()
    {
        // Returns null instead of starting a coroutine while the sub controller is moving or
        // already has a root view, which means another sub screen is still up.
        if (subNavController.IsInTransition || subNavController.rootViewController != null)
        {
            return null;
        }

        MetaAnalytics.SetUIScreen("pause");

        return StartCoroutine(ShowSubViewControllerRoutine(pauseVC));
    }

    public Coroutine ShowScoreScreen(ResultViewData resultViewData)
    {
        // Unlike the pause screen, nothing checks for a busy state here; the routine waits out
        // transitions and pops any existing sub stack.
        resultsVC.SetResultsData(resultViewData);
        return StartCoroutine(ShowSubViewControllerRoutine(resultsVC));
    }

    public bool IsMouseHoveringUI()
    {
        // Raycasts the current mouse position against this canvas's raycaster only; a single hit
        // counts as hovering.
        PointerEventData pointerData = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        pointerData.position = Input.mousePosition;

        var results = new System.Collections.Generic.List<RaycastResult>();

        graphicsRaycaster.Raycast(pointerData, results);

        return results.Count > 0;
    }

    public Coroutine ShowEndGameScreen()
    {
        IsShowingEndGameResults = true;

        resultsVC.SetResultsData(endgameResultViewData);
        return StartCoroutine(ShowSubViewControllerRoutine(resultsVC));
    }

    public void UpdatePlayerStatsManual()
    {
        if (resultsMatchEndView != null)
        {
            resultsMatchEndView.UpdatePlayerStatsManual();
        }
    }

    private IEnumerator ShowSubViewControllerRoutine(TSViewController vc)
    {
        while (subNavController.IsInTransition) 
        {
            yield return null;
        }

        // Pops any stack left from an earlier screen, so the new view becomes the only root.
        if (subNavController.NavigationStackCount != 0)
        {
            yield return subNavController.PopNavigationController();
        }

        subNavController.rootViewController = vc;
        yield return rootNavController.PushNavigationController(subNavController, false);

        // Waits until the sub stack is emptied elsewhere and the transitions end. The returned
        // coroutine therefore lasts as long as the screen: a caller yielding on ShowPauseScreen
        // resumes only after the pause view's stack has been cleared.
        while (subNavController.NavigationStackCount != 0 || subNavController.IsInTransition)
        {
            yield return null;
        }

        while (rootNavController.IsInTransition)
        {
            yield return null;
        }

        // Clearing the root lets ShowPauseScreen's guard pass again.
        subNavController.rootViewController = null;

        // ResultsVC returns the same resultsVC field, so this also matches score screens.
        if (vc == ResultsVC)
        {
            IsShowingEndGameResults = false;
        }
    }

    public void SwitchToMenu()
    {
        if (isLeavingScene)
        {
            return;
        }

        isLeavingScene = true;

        // Online matches disconnect before the menu load starts.
        if (Singleton<GameController>.Instance.GameModeData.isOnline)
        {
            SingleSceneSingleton<MultiplayerPlayerManager>.Instance.Disconnect();
        }

        BPLoadProgressor.StartLoad("Menu");
        GalraTix.GalraTixManager.SwitchToTemplate(GalraTixSettings.Current, SingleSceneSingleton<GalraTixSettings>.Instance.Menu, "GUI_LoadingScreen");
    }

    private void OnSwitchStarted(GalraTix.SceneGroupTemplate fromTemplate, GalraTix.SceneGroupTemplate toTemplate)
    {
        // A switch with no source template does not mark the scene as leaving.
        if (fromTemplate == null)
        {
            return;
        }
        isLeavingScene = true;
    }

    void Update()
    {
        // The match is killed at most once, and never while leaving the scene or before MetaGame
        // exists.
        if (didDisconnectFromMatch)
        {
            return;
        }

        if (isLeavingScene)
        {
            return;
        }

        if (!SingleSceneSingleton<MetaGame>.Exists)
        {
            return;
        }

        if (SingleSceneSingleton<MetaGame>.Instance.ShouldKillMatchDueToBlockingPopup)
        {
            NetworkConnectionManager.DisconnectFromMatch();
            SingleSceneSingleton<NetworkPlayersManager>.Instance.LeavePhoton();
            didDisconnectFromMatch = true;
        }
    }

    private void OnRewardViewOverlayStateChanged(bool isRewardViewOverlaying)
    {
        canvas.enabled = !isRewardViewOverlaying;
        // Reads the canvas's worldCamera, so the canvas needs one assigned.
        canvas.worldCamera.enabled = !isRewardViewOverlaying;
    }
}
