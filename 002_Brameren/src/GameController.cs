/*
 * Scene-wide controller that, once data is loaded, chooses the match setup unless one was cached
 * earlier, turns on emotes and debug console commands, and only then reports Ready. The setup
 * comes from the active tutorial step when it supplies map data; otherwise it uses the selected
 * town tier's match rules and a random map of those rules. It also feeds a real-time vector to
 * shaders every frame, builds the localized town name, and derives sync call ids from call type,
 * phase, turn and seed. Debug-only commands change Photon logging, whose level is saved in
 * PlayerPrefs and applied again at start.
 */
using System.Collections;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using Opencoding.NetworkEventSystem;

public class GameController : Singleton<GameController>
{
    public static bool PHOTON_FORCED_DISCONNECT_TEST = false;
    public static bool PHOTON_FORCED_CALCULATION_DSYNC_TEST;

    /// <summary>
    /// Set by CacheGameModeData, so data cached while Start is still waiting for DataManager is
    /// kept instead of the default choice.
    /// </summary>
    bool didSetGameModeData;
    GameModeData gameModeData;

    public bool Ready { get; private set; }
    public bool emotesEnabled;
    public GameModeData GameModeData
    {
        get
        {
            return gameModeData;
        }
    }

    IEnumerator Start()
    {
        yield return DataManager.WaitForReady();
        emotesEnabled = true;
        if (!didSetGameModeData)
        {
            var tierId = PlayerProfile.Instance.TownTierSelected.value;
            CreateMapData tutorialMapData;
            // Tutorial map data overrides the town tier: its own rules and map are used, and no
            // tier id is passed.
            if (TutorialStepMessenger.Instance.TryGetStepInfo_CreateMapData(out tutorialMapData))
            {
                var matchRules = DataManager.MatchRulesModel.CreateMatchRulesFromId(tutorialMapData.matchRulesIdentifier);
                var data = GameModeData.CreateDataFromParams(matchRules, tutorialMapData.mapIdentifier);
                CacheGameModeData(data);
            }
            else
            {
                var matchRulesId = DataManager.TownTiersModel.GetMatchRules(tierId);
                var matchRules = DataManager.MatchRulesModel.CreateMatchRulesFromId(matchRulesId);
                var mapId = DataManager.MatchRulesModel.GetRandomMap(matchRulesId);

                var data = GameModeData.CreateDataFromParams(tierId, matchRules, mapId);
                CacheGameModeData(data);
            }
        }

        // Console commands and the saved Photon log level apply only in the editor or in
        // development builds.
        if (Application.isEditor || Debug.isDebugBuild)
        {
            CommandHandlers.RegisterCommandHandlers(typeof(GameController));
            // The key is written by the two Photon logging commands below, so the last level
            // chosen is kept across restarts.
            if (PlayerPrefs.HasKey("DEBUG_PHOTON_LOGGING"))
            {
                bool debugPhotonLoggingAll = PlayerPrefs.GetInt("DEBUG_PHOTON_LOGGING") == 1;
                if (debugPhotonLoggingAll)
                    PhotonLoggingAll();
                else
                {
                    PhotonLoggingNormal();
                }
            }
        }

        Application.targetFrameRate = 60;

        // Ready turns true only after every step above has run, including the coroutine wait.
        Ready = true;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        if (Application.isEditor || Debug.isDebugBuild)
        {
            CommandHandlers.UnregisterCommandHandlers(typeof(GameController));
        }
    }

    /// <summary>
    /// The shader vector's components are unscaled time times 0.05, 1, 2 and 3; at 10 s this gives
    /// (0.5, 10, 20, 30).
    /// </summary>
    private void Update()
    {
        // Update global shader time variable
        Shader.SetGlobalVector(ObverenHash.SHADER_REALTIME, new Vector4(0.05f, 1, 2, 3) * Time.unscaledTime);
    }

    public void CacheGameModeData(GameModeData data)
    {
        gameModeData = data;
        didSetGameModeData = true;
    }

    public string GetActiveGameModeVisualName()
    {
        // A custom match shows the host's name in a localized format. The name is looked up first
        // in the private lobby and then in the player manager; if neither gives a name, the
        // regular naming below is used.
        if(GameModeData.isCustomMatch)
        {
            string userName = string.Empty;
            if (NetworkPrivateLobbyManager.Exists && NetworkPrivateLobbyManager.Instance.IsInLobby)
            {
                userName = NetworkPrivateLobbyManager.Instance.GetHostPlayerName();
            }
            else if (MultiplayerPlayerManager.Exists && MultiplayerPlayerManager.Instance.IsCustomMatch)
            {
                userName = MultiplayerPlayerManager.Instance.GetCustomGameHostPlayerName();
            }

            if (!string.IsNullOrEmpty(userName))
            {
                var format = TSLocalization.GetTranslation("privatematch_town_name");
                return string.Format(format, userName);
            }
        }

        // A town tier name wins over an event name; with neither set, the default key is
        // translated.
        string key = "POCKET COWBOYS";
        if (this.GameModeData.townTierId != TownTiersIdentifier.None) {
            key = DataManager.TownTiersModel.GetRecord(this.GameModeData.townTierId).name;
        } else if (this.GameModeData.gameEventId != GameEventIdentifier.None) {
            key = DataManager.GameEventModel.GetEventNameKey(this.GameModeData.gameEventId);
        }
        return TSLocalization.GetTranslation(key);
    }

    /// <summary>
    /// The id is a plain sum; an explicit seed of -1 means the shared call seed is used instead.
    /// Example: type 3, phase 200, turn 50000 and seed 7 give 50210.
    /// </summary>
    public int CreateCallIdExplicit(NetworkSyncCallType callType, int phase, int turn, int explicitRandomSeed = -1)
    {
        var typeInt = (int) callType;
        var rndSeed = explicitRandomSeed == -1 ? MultiplayerPlayerManager.Instance.CallSeed : explicitRandomSeed;

        int callId = typeInt + (phase) + (turn) + rndSeed;
        Debug.Log("callid = " + callId + ", without random seed = " + (callId - rndSeed) + ", seed = " + rndSeed);
        return callId;
    }

    public int CreateCallId(NetworkSyncCallType callType, int explicitRandomSeed = -1)
    {
        // Phase is scaled by 100 and turn by 10000 so they sit in separate decimal places; a
        // missing simulation or board adds 0. Example: phase 2 and turn 5 give 200 and 50000.
        var phase = GameSimulation.Exists ? GameSimulation.Instance.CurrentPhaseIndex * 100 : 0;
        var turn = BoardManager.Exists ? BoardManager.Instance.CurrentTurn * 10000 : 0;

        return CreateCallIdExplicit(callType, phase, turn, explicitRandomSeed);
    }

    [CommandHandler] private static void VersionLog() { Debug.Log("GAME BUILD VERSION = 1.1.29290"); }
    [CommandHandler] private static void UserIdLog() { Debug.Log("USER ID = " + PlayerProfile.Instance.UID); }
    [CommandHandler] private static void DDNAIdLog() { Debug.Log("DeltaDNA USER ID = " + DeltaDNA.DDNA.Instance.UserID); }
    /// <summary>
    /// Does nothing unless confirm is true; then it removes the stored uid and token keychain
    /// entries.
    /// </summary>
    [CommandHandler] private static void DeleteUserKeyChain(bool confirm = false) { if (!confirm) return; Brameren.Keychain.Delete("uid"); Brameren.Keychain.Delete("token"); Debug.Log("Deleted keychain, please restart the game"); }
    [CommandHandler] private static void TestResolveMatch() { SingleSceneSingleton<MetaGame>.Instance.TestResolveMatch(); }
    /// <summary>
    /// Grants the same fame amount to the weekly event and to every active preset-date event.
    /// </summary>
    [CommandHandler] private static void FameGiveForActiveEvents(int amount) { MetaGame.GameEvents.DeveloperGiveFameForEvent((GameEventIdentifier)MetaGame.GameEvents.ActiveWeeklyEventData.id, amount); foreach (var dailyEvent in MetaGame.GameEvents.ActivePreSetDateEventData.data) { MetaGame.GameEvents.DeveloperGiveFameForEvent((GameEventIdentifier)dailyEvent.id, amount); } }
    [CommandHandler] private static void ResetAll() { SingleSceneSingleton<MetaGame>.Instance.CompleteUserReset(() => { Debug.Log("Reset user, please restart the game"); }); }
    [CommandHandler] private static void PreviewerOpen() { UnityEngine.SceneManagement.SceneManager.LoadScene("BOPreviewer"); }
    /// <summary>
    /// Sets full logging on the client and the peer, and outside the editor also in the server
    /// settings asset, then saves 1 for Start to apply again. PhotonLoggingNormal does the same
    /// with error-only levels and saves 0.
    /// </summary>
    [CommandHandler] private static void PhotonLoggingAll() { PhotonNetwork.logLevel = PhotonLogLevel.Full; if (PhotonNetwork.networkingPeer != null) PhotonNetwork.networkingPeer.DebugOut = ExitGames.Client.Photon.DebugLevel.ALL; if (!Application.isEditor) { PhotonNetwork.PhotonServerSettings.PunLogging = PhotonLogLevel.Full; PhotonNetwork.PhotonServerSettings.NetworkLogging = ExitGames.Client.Photon.DebugLevel.ALL; } PlayerPrefs.SetInt("DEBUG_PHOTON_LOGGING", 1); }
    [CommandHandler] private static void PhotonLoggingNormal() { PhotonNetwork.logLevel = PhotonLogLevel.ErrorsOnly; if (PhotonNetwork.networkingPeer != null) PhotonNetwork.networkingPeer.DebugOut = ExitGames.Client.Photon.DebugLevel.ERROR; if (!Application.isEditor) { PhotonNetwork.PhotonServerSettings.PunLogging = PhotonLogLevel.ErrorsOnly; PhotonNetwork.PhotonServerSettings.NetworkLogging = ExitGames.Client.Photon.DebugLevel.ERROR; } PlayerPrefs.SetInt("DEBUG_PHOTON_LOGGING", 0); }
    [CommandHandler] private static void PhotonDisconnectTest() { PHOTON_FORCED_DISCONNECT_TEST = true; PhotonNetwork.Disconnect(); }
    [CommandHandler] private static void PhotonReconnectTest() { PHOTON_FORCED_DISCONNECT_TEST = false; } // just un-forcing fake disconnect state but it will stop beeing connected
    [CommandHandler] private static void PhotonCalculationDSYNCToggle() { PHOTON_FORCED_CALCULATION_DSYNC_TEST = !PHOTON_FORCED_CALCULATION_DSYNC_TEST; }
    [CommandHandler] private static void NickChangeCountReset() { MetaGame.Instance.NickChangeCountReset(); }
    [CommandHandler] private static void StrongboxGive(StrongboxIdentifier strongboxId = StrongboxIdentifier.Wooden, TownTiersIdentifier townTier = TownTiersIdentifier.CopperCreek) { MetaGame.StrongBox.StrongboxGive(strongboxId, (short)townTier); }
}
