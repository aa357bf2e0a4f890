/*
 * Matchmaking wait screen: on appearing it rebuilds a town sign for whichever context SetData last
 * chose (ranked tier, game event, or otherwise a private match from the lobby's start parameters)
 * and shows the next game tip. While enabled it listens to search-state events from two sources
 * and updates the status text, cancel button and progress bar; a scene-switch event swaps the
 * loading spinner for a fresh progress bar.
 */
using System;
using FENRIREX;
using GalraTix;
using UnityEngine;
using UnityEngine.UI;


public class SearchingViewController : TSViewController {

    /// <summary>
    /// Static, so shared across instances; true only between ViewDidAppear and the next
    /// ViewWillDisappear or OnDestroy.
    /// </summary>
    public static bool DidFinishTransitionIn;

    [SerializeField] private RankedTownSign townSignPrefab;
    [SerializeField] private EventTownSign eventTownSignPrefab;
    [SerializeField] private FriendlyTownSign privateMatchTownSignPrefab;
    [SerializeField] private RectTransform townSignParent;

    [SerializeField] private Text gameTipText;
    [SerializeField] private Text searchingText;
    [SerializeField] private GameObject cancelButtonObject;
    [SerializeField] private GameObject loadingSpinnerObject;
    [SerializeField] private GameObject progressBarPrefab;

    private BaseTownSign townSignInstance;
    /// <summary>
    /// Set on appear and cleared on the first accepted cancel, so repeated presses send only one
    /// CancelSearch.
    /// </summary>
    private bool isShowing;
    /// <summary>
    /// After any SetData call at most one of these two is non-None.
    /// </summary>
    private TownTiersIdentifier activeTownTier;
    private GameEventIdentifier activeGameEvent;
    private GameObject progressBarInstance;

    public void OnPressCancelSearch() {
        if (!isShowing) {
            return;
        }

        // Blocked during the tutorial while isShowing stays true, so a later press can still
        // cancel.
        if (TutorialStepMessenger.IsInTutorial) {
            return;
        }
        
        isShowing = false;
        SingleSceneSingleton<MenuGUIManager>.Instance.CancelSearch();
    }

    public override void ViewWillAppear(bool animated) {
        base.ViewWillAppear(animated);

        UpdateTownSign();
        ShowGameTip();
        isShowing = true;
    }

    public override void ViewDidAppear(bool animated) {
        DidFinishTransitionIn = true;
    }
    
    public override void ViewWillDisappear(bool animated) {
        DidFinishTransitionIn = false;
    }
    
    private void OnDestroy() {
        DidFinishTransitionIn = false;
    } 

    private void OnEnable() {
        bool isInLobby = SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.IsInLobby;
        // Cancel is hidden while in a private lobby; later search events may show it again.
        GUIUtil.SetActive(cancelButtonObject, !isInLobby);
        // Clears any progress bar left from an earlier scene switch.
        if (progressBarInstance != null) {
            Destroy(progressBarInstance.gameObject);
        }
        BPNetworkConnect.OnGameSearchEvent += OnGameSearchEvent;
        SingleSceneSingleton<GameStarter>.Instance.OnGameSearchEvent += OnGameSearchEvent;
        GalraTixManager.OnSwitchStarted += OnSwitchStarted;
    }

    /// <summary>
    /// GameStarter may be gone at teardown, so its handler is removed only if it still exists.
    /// </summary>
    private void OnDisable() {
        BPNetworkConnect.OnGameSearchEvent -= OnGameSearchEvent;
        GalraTixManager.OnSwitchStarted -= OnSwitchStarted;
        if (SingleSceneSingleton<GameStarter>.Exists) {
            SingleSceneSingleton<GameStarter>.Instance.OnGameSearchEvent -= OnGameSearchEvent;
        }
    }

    /// <summary>
    /// Each switch replaces the previous bar with a new one under this view and hides the spinner.
    /// </summary>
    private void OnSwitchStarted(SceneGroupTemplate arg1, SceneGroupTemplate arg2) {
        if (progressBarInstance != null) {
            Destroy(progressBarInstance.gameObject);
        }

        progressBarInstance = Instantiate(progressBarPrefab, transform);
        GUIUtil.SetActive(loadingSpinnerObject, false);
    }

    public void OnGameSearchEvent(SearchState newState) {
        switch (newState) {
            case SearchState.SearchingForPlayers:
                GUIUtil.SetTextLocalization(searchingText, "matchmaking_searchingmessage");
                GUIUtil.SetActive(cancelButtonObject, true);
                if (progressBarInstance != null) {
                    Destroy(progressBarInstance.gameObject);
                }
                break;
            // Joining and starting hide cancel; waiting for players leaves its visibility as it
            // was.
            case SearchState.JoiningRoom:
                GUIUtil.SetTextLocalization(searchingText, "matchmaking_joiningroom");
                GUIUtil.SetActive(cancelButtonObject, false);
                break;
            case SearchState.WaitingForPlayersInRoom:
                GUIUtil.SetTextLocalization(searchingText, "matchmaking_waitingforplayers");
                break;
            case SearchState.StartingGame:
                GUIUtil.SetTextLocalization(searchingText, "matchmaking_startinggame");
                GUIUtil.SetActive(cancelButtonObject, false);
                break;
            case SearchState.ErrorRemotePlayerLeft:
                GUIUtil.SetTextLocalization(searchingText, "matchmaking_errorremoteplayerleft");
                GUIUtil.SetActive(cancelButtonObject, true);
                if (progressBarInstance != null) {
                    Destroy(progressBarInstance.gameObject);
                }
                break;
            // Unknown states keep the previous text and button state and only log.
            default:
                Debug.LogError("OnGameSearchEvent used unknown state, not changing text!");
                break;
        }

    }

    private void UpdateTownSign() {
        if (townSignInstance != null) {
            Destroy(townSignInstance.gameObject);
        }

        // Tier wins over event; with neither set, a friendly sign is built from the active game
        // mode name and the lobby's match rules.
        if (activeTownTier != TownTiersIdentifier.None) {
            townSignInstance = Instantiate(townSignPrefab, townSignParent);
            var tier = activeTownTier;
            (townSignInstance as RankedTownSign).SetValues(tier, TownSignInfo.WinCondition, false, true);
        }
        else if (activeGameEvent != GameEventIdentifier.None) {
            townSignInstance = Instantiate(eventTownSignPrefab, townSignParent);
            var identifier = activeGameEvent;
            (townSignInstance as EventTownSign).SetValues(identifier, true, false);
        }
        else {
            var gameModeName = Singleton<GameController>.Instance.GetActiveGameModeVisualName();
            var matchRules = SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.GetActiveStartParams().MatchRules;
            townSignInstance = Instantiate(privateMatchTownSignPrefab, townSignParent);
            (townSignInstance as FriendlyTownSign).SetValues(gameModeName, matchRules.goal, matchRules.mode);
        }

        // First sibling is drawn first, so the sign sits behind the parent's other children.
        townSignInstance.transform.SetAsFirstSibling();
    }

    private void ShowGameTip() {
        var gameTipIdentifier = SingleSceneSingleton<MetaGame>.Instance.GetNextGameTip();
        var gameTipIdentifierLower = gameTipIdentifier.ToString().ToLowerInvariant();
        // For example, a tip identifier StartTip gives the key "gametip_starttip_text".
        var key = $"gametip_{gameTipIdentifierLower}_text";
        GUIUtil.SetTextLocalization(gameTipText, key);
        // Marks the tip as completed right after showing it, with no callback.
        SingleSceneSingleton<MetaGame>.Instance.TryCompleteGameTip(gameTipIdentifier, null);
    }

    public void SetData(TownTiersIdentifier identifier) {
        activeTownTier = identifier;
        activeGameEvent = GameEventIdentifier.None;
    }
    public void SetData(GameEventIdentifier identifier) {
        activeGameEvent = identifier;
        activeTownTier = TownTiersIdentifier.None;
    }
    /// <summary>
    /// Clears both identifiers, so the next appearance builds the private-match sign.
    /// </summary>
    public void SetData(string townName) {
        activeGameEvent = GameEventIdentifier.None;
        activeTownTier = TownTiersIdentifier.None;
    }
}
