/*
 * Runs one board match from setup to turn-by-turn history. The GameModeData factories bundle match
 * settings, looking up map settings and antes from DataManager models. BoardManager is a per-scene
 * singleton. Its Start waits for the profile, multiplayer and controller to be ready, fabricating
 * players when launched straight from the editor. It then builds a score manager from the player
 * uids, resets the board and starts GameSimulation phases at zero. Each NextInternalTurn reseeds
 * BPRandom and hands a snapshot of the board and that turn's acts to the static historySaveData.
 * LoadBoard and the debug turn commands rebuild map, scores, seed and visuals from a snapshot,
 * then restart phases one past the saved phase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using LinqExtensions;
using Opencoding.CommandHandlerSystem;

/// <summary>
/// Serializable settings for one match. Fields a factory doesn't set keep their default values, and
/// all four factories set photonRegion to -1 and GameMode to DeathMatch.
/// </summary>
[Serializable]
public struct GameModeData
{
    public TownTiersIdentifier townTierId;
    public GameEventIdentifier gameEventId;
    public int gameEventMultiplierIndex;
    public MatchAnteIdentifier fameMatchAnte;
    public bool isCustomMatch;
    public MapIdentifier map;
    public MatchAnteIdentifier goldMatchAnte;
    public MapSettingIdentifier mapSetting;
    public MatchRules matchRules;
    public int photonRegion;
    public bool isOnline;
    public GameMode GameMode;

    /// <summary>
    /// Online variant: the only factory that sets isOnline to true and carries isCustomMatch. Tier,
    /// event and ante fields stay at their defaults.
    /// </summary>
    public static GameModeData CreateDataFromParams(MatchRules matchRules, MapIdentifier selectedMap, bool isCustomMatch)
    {
        MapSettingIdentifier mapSettingIdentifier = DataManager.MapModel.GetMapSettingIdentifierForMap(selectedMap);

        return new GameModeData()
        {
            isCustomMatch = isCustomMatch,
            matchRules = matchRules,
            map = selectedMap,
            mapSetting = mapSettingIdentifier,

            isOnline = true,
            photonRegion = -1,
            GameMode = GameMode.DeathMatch
        };
    }

    /// <summary>
    /// Offline variant with no tier or event, so both antes stay at their defaults.
    /// </summary>
    public static GameModeData CreateDataFromParams(MatchRules matchRules, MapIdentifier selectedMap)
    {
        MapSettingIdentifier mapSettingIdentifier = DataManager.MapModel.GetMapSettingIdentifierForMap(selectedMap);

        return new GameModeData()
        {
            matchRules = matchRules,
            map = selectedMap,
            mapSetting = mapSettingIdentifier,

            isOnline = false,
            photonRegion = -1,
            GameMode = GameMode.DeathMatch
        };
    }

    /// <summary>
    /// Town-tier match: the gold ante is looked up from the tier, while the fame ante stays at its
    /// default.
    /// </summary>
    public static GameModeData CreateDataFromParams(TownTiersIdentifier townTierId, MatchRules matchRules, MapIdentifier selectedMap)
    {
        MatchAnteIdentifier matchAnteIdentifier = DataManager.TownTiersModel.GetMatchAnteForId(townTierId);
        MapSettingIdentifier mapSettingIdentifier = DataManager.MapModel.GetMapSettingIdentifierForMap(selectedMap);

        return new GameModeData()
        {
            townTierId = townTierId,
            matchRules = matchRules,
            map = selectedMap,
            goldMatchAnte = matchAnteIdentifier,
            mapSetting = mapSettingIdentifier,

            isOnline = false,
            photonRegion = -1,
            GameMode = GameMode.DeathMatch
        };
    }

    /// <summary>
    /// Game-event match: the multiplier index picks both the gold (cost) ante and the fame ante
    /// from the event's arrays. An index past the end of an array falls back to that array's last
    /// entry, and each array is clamped on its own.
    /// </summary>
    public static GameModeData CreateDataFromParams(GameEventIdentifier gameEventId, int gameEventMultiplierIndex, MatchRules matchRules, MapIdentifier selectedMap)
    {
        MatchAnteIdentifier matchAnteIdentifier;
        MatchAnteIdentifier[] matchAntes = DataManager.GameEventModel.GetCostAntes(gameEventId);
        // For example, with three cost antes and index 5, 5 < 3 fails and matchAntes[2] is used.
        // Index 1 uses matchAntes[1] directly.
        if (gameEventMultiplierIndex < matchAntes.Length)
        {
            matchAnteIdentifier = matchAntes[gameEventMultiplierIndex];
        }
        else
        {
            matchAnteIdentifier = matchAntes[matchAntes.Length - 1];
        }

        MatchAnteIdentifier fameMatchAnteIdentifier;
        MatchAnteIdentifier[] fameMatchAntes = DataManager.GameEventModel.GetFameAntes(gameEventId);
        if (gameEventMultiplierIndex < fameMatchAntes.Length)
        {
            fameMatchAnteIdentifier = fameMatchAntes[gameEventMultiplierIndex];
        }
        else
        {
            fameMatchAnteIdentifier = fameMatchAntes[fameMatchAntes.Length - 1];
        }

        MapSettingIdentifier mapSettingIdentifier = DataManager.MapModel.GetMapSettingIdentifierForMap(selectedMap);

        return new GameModeData()
        {
            gameEventId = gameEventId,
            gameEventMultiplierIndex = gameEventMultiplierIndex,
            fameMatchAnte = fameMatchAnteIdentifier,
            matchRules = matchRules,
            map = selectedMap,
            goldMatchAnte = matchAnteIdentifier,
            mapSetting = mapSettingIdentifier,

            isOnline = false,
            photonRegion = -1,
            GameMode = GameMode.DeathMatch
        };
    }
}

/// <summary>
/// Per-scene singleton that owns turn state, act managers and save history. It also links the
/// simulation to map visuals and to player input through the serialized visualizer, scene loader
/// and controller.
/// </summary>
public class BoardManager : SingleSceneSingleton<BoardManager>
{
    [SerializeField]
    public MapVisualizer mapVisualizer;
    [SerializeField]
    MapSceneLoader mapSceneLoader;
    [SerializeField]
    PlayerController playerController;

    /// <summary>
    /// Static, so the turn history outlives this instance. Awake replaces it with an empty history,
    /// and LoadHistorySaveData swaps in a loaded one.
    /// </summary>
    public static BoardHistorySaveData historySaveData;

    /// <summary>
    /// Created in Awake and cleared in LoadBoardRoutine before a saved board is rebuilt.
    /// </summary>
    public List<Action> FinalizeCallbacks { get; private set; }
    public List<BoardObject> MarkedRecalculate { get; private set; } // Recalculate CanMove
    public ResolveTileCollector ResolveTileCollector { get; private set; }

    public BaseTurnTimer turnTimer;

    public EffectsCollector AnimationCollector { get; private set; }

    public PriorityActManager priorityActManager = new PriorityActManager();
    public QuickActManager quickActManager = new QuickActManager();

    public List<NewBoardAct> finalizeActs = new List<NewBoardAct>();

    public ExtraInteractionManager extraInteractionManager = new ExtraInteractionManager();

    public IScoreManager ScoreManager { get; private set; }

    public MapObjectSpawner MapObjectSpawner { get; private set; }

    public MapData MapData { get; set; }

    public NetworkSyncByteDataNode resolvePhaseNode;
    /// <summary>
    /// Set when a tutorial step of type StopGame starts and cleared when tutorial steps end.
    /// </summary>
    public bool stopGame;

    /// <summary>
    /// Acts for the turn being played. SaveTurnInternal stores them with the turn snapshot before
    /// NextInternalTurn clears them, and TryUseSaveDataActions replaces the whole list during
    /// replay.
    /// </summary>
    public List<NewSaveableBoardAct> saveableBoardActs = new List<NewSaveableBoardAct>();

    public List<NewSaveableBoardAct> reconnectActs = new List<NewSaveableBoardAct>();

    /// <summary>
    /// True while a board loaded from save data is replayed; while true, SaveTurnInternal stores no
    /// new snapshots. It returns to false once the history has no entry for the current turn.
    /// </summary>
    public bool usingSaveData;

    /// <summary>
    /// A byte, so it wraps to 0 after turn 255. It also serves as the index into
    /// historySaveData.turnSaveDatas.
    /// </summary>
    public byte CurrentTurn { get; private set; }
    public List<int> reconnectedPlayerIds = new List<int>();

    /// <summary>
    /// Registers the singleton and resets per-match state, including replacing the static history.
    /// Every event subscription made here is removed again in OnDestroy.
    /// </summary>
    protected override void Awake()
    {
        SetInstance(this);
        usingSaveData = false;
        stopGame = false;
        historySaveData = new BoardHistorySaveData();

        FinalizeCallbacks = new List<Action>();
        MarkedRecalculate = new List<BoardObject>();
        ResolveTileCollector = new ResolveTileCollector();
        AnimationCollector = new EffectsCollector();
        reconnectActs = new List<NewSaveableBoardAct>();

        GalraTix.GalraTixManager.OnSwitchStarted += OnSwitchStarted;
        TutorialStepMessenger.onTutorialStepStarted += OnTutorialStepStarted;
        TutorialStepMessenger.onTutorialStepsEnded += OnTutorialStepsEnded;

        // Debug console commands such as LoadNextTurn and LoadPreviousTurn are registered only in
        // the editor or in debug builds.
        if (Application.isEditor || Debug.isDebugBuild)
        {
            CommandHandlers.RegisterCommandHandlers(typeof(BoardManager));
        }
    }

    private void OnTutorialStepStarted(TutorialStep tutorialStep)
    {
        if (tutorialStep.stepType != StepType.StopGame)
        {
            return;
        }

        stopGame = true;
    }

    private void OnTutorialStepsEnded()
    {
        stopGame = false;
    }

    /// <summary>
    /// Any scene-group switch resets the GameSimulation phases, whatever the source and target
    /// templates are.
    /// </summary>
    private void OnSwitchStarted(GalraTix.SceneGroupTemplate fromTemplate, GalraTix.SceneGroupTemplate template)
    {
        GameSimulation.Instance.ResetPhases();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        GalraTix.GalraTixManager.OnSwitchStarted -= OnSwitchStarted;

        TutorialStepMessenger.onTutorialStepStarted -= OnTutorialStepStarted;
        TutorialStepMessenger.onTutorialStepsEnded -= OnTutorialStepsEnded;

        if (Application.isEditor || Debug.isDebugBuild)
        {
            CommandHandlers.UnregisterCommandHandlers(typeof(BoardManager));
        }
    }

    /// <summary>
    /// A coroutine, so it can wait whole frames until the profile, the multiplayer manager and the
    /// game controller report ready before building the match.
    /// </summary>
    private IEnumerator Start()
    {
        // If this is the case, assume we loaded this scene as an individual scene and we need to prepare everything to start a match!
        bool startedOutsideNormalGameFlow = Application.isEditor && (!MultiplayerPlayerManager.Exists || !MultiplayerPlayerManager.Instance.DidSetMultiplayerData);
        if (startedOutsideNormalGameFlow)
        {
            // Millisecond yields a seed from 0 to 999. It seeds BPRandom only if no instance
            // exists, and it is also passed into the fabricated MultiplayerData.
            int randomSeed = DateTime.Now.Millisecond;

            if (BPRandom.Instance == null)
            {
                BPRandom.Create(randomSeed);
            }

            while (!PlayerProfile.Exists || !PlayerProfile.Instance.IsReady)
            {
                yield return null;
            }

            while (!MultiplayerPlayerManager.Exists)
            {
                yield return null;
            }

            while (!GameController.Instance.Ready)
            {
                yield return null;
            }

            // With no player data yet, a tutorial CreateMapData step supplies tutorial players and
            // that step is advanced. Otherwise fake opponents are generated for the map already in
            // GameModeData.
            MultiplayerCollectionData[] players = MultiplayerPlayerManager.Instance.PlayersData;
            if (players == null)
            {
                if (TutorialStepMessenger.Instance.TryGetStepInfo_CreateMapData(out CreateMapData createMapData))
                {
                    players = TutorialMatchMaking.GetTutorialMatchedPlayers(createMapData);
                    MultiplayerData multiplayerData = new MultiplayerData(MultiplayerResponseType.Success, createMapData.mapIdentifier, players, randomSeed, null, false);
                    MultiplayerPlayerManager.Instance.SetMultiplayerData(multiplayerData);

                    TutorialStepMessenger.Instance.NextStep();
                }
                else
                {
                    MapIdentifier mapIdentifier = GameController.Instance.GameModeData.map;
                    players = OfflineMatchMaking.GetFakeMatchedPlayers(mapIdentifier);
                    MultiplayerData multiplayerData = new MultiplayerData(MultiplayerResponseType.Success, mapIdentifier, players, randomSeed, null, false);
                    MultiplayerPlayerManager.Instance.SetMultiplayerData(multiplayerData);
                }
            }
        }

        // If we couldn't create player data, we have an error on our hands! If we didn't start on from the editor, we should have gotten an error about data not loading.
        if (!MultiplayerPlayerManager.Exists || MultiplayerPlayerManager.Instance.PlayersData == null)
        {
            // Logs only when neither a popup nor a spinner is up, since either one means the
            // failure is already being shown to the player.
            if (!TSPopup.IsShowingPopup() && !UISpinner.IsShowingSpinner())
            {
                Debug.LogError("BoardManager detected MultiplayerPlayerManager has no data. MultiplayerPlayerManager should be showing a popup that also goes to menu on click, but no popup is showing!");
            }
            yield break;
        }

        // The goal from the match rules becomes the score manager's target score.
        int targetScore = GameController.Instance.GameModeData.matchRules.goal;
        // Create GameSimulation with a new Score Manager!
        long[] playerUIDs = MultiplayerPlayerManager.Instance.PlayersData.SelectSafeArray((p) => { return p.uid; });
        CreateNewScoreManager(playerUIDs, targetScore);

        // True Start!
        StartGameRoutine();

        // If this is the case, assume we loaded this scene as an individual scene and we need to prepare everything to start a match!
        if (startedOutsideNormalGameFlow)
        {
            // Lighting is applied here only in this path, and only once the map scene has finished
            // loading.
            StartCoroutine(OutOfFlowLightingApply());
        }
        yield break;
    }

    /// <summary>
    /// Picks the score manager by game mode. DeathMatch is the only supported mode, and any other
    /// throws NotImplementedException; the overload below does the same from saved score data.
    /// </summary>
    private void CreateNewScoreManager(long[] playerUIDs, int targetScore)
    {
        switch (GameController.Instance.GameModeData.GameMode)
        {
            case GameMode.DeathMatch:
                this.ScoreManager = new DeathMatchScoreManager(playerUIDs, targetScore);
                break;

            default:
                throw new NotImplementedException("No ScoreManager created for Game Mode: " + GameController.Instance.GameModeData.GameMode.ToString());
        }
    }

    private void CreateNewScoreManager(BaseScoreBoardSaveData scoreSaveData)
    {
        switch (GameController.Instance.GameModeData.GameMode)
        {
            case GameMode.DeathMatch:
                this.ScoreManager = new DeathMatchScoreManager(scoreSaveData);
                break;

            default:
                throw new NotImplementedException("No ScoreManager created for Game Mode: " + GameController.Instance.GameModeData.GameMode.ToString());
        }
    }

    /// <summary>
    /// Polls each frame until MapSceneLoader reports a non-empty scene name that GalraTix lists as
    /// loaded. Both checks are taken before the yield, so lighting is applied at least one frame
    /// after they first hold together.
    /// </summary>
    private IEnumerator OutOfFlowLightingApply()
    {
        while (true)
        {
            bool hasSceneToLoad = !string.IsNullOrEmpty(MapSceneLoader.LoadedSceneName);
            bool isSceneLoaded = GalraTix.GalraTixManager.GetIsSceneLoaded(MapSceneLoader.LoadedSceneName);

            yield return null;

            if (hasSceneToLoad && isSceneLoaded)
            {
                break;
            }
        }

        MapSceneLoader.ApplyLighting();
    }

    /// <summary>
    /// Order matters: ResetBoard calls ResetPhases, so phases can start at zero only after the
    /// reset.
    /// </summary>
    private void StartGameRoutine()
    {
        ResetBoard();
        GameSimulation.Instance.StartPhases(0);
    }

    /// <summary>
    /// Stops this object's coroutines first, so a load or lighting wait still in progress cannot
    /// continue onto the cleared board. Board object ids restart at 1 and the turn at 0.
    /// </summary>
    private void ResetBoard()
    {
        StopAllCoroutines();
        GameSimulation.Instance.ResetPhases();
        BoardObject.currentUniqueIdentifier = 1;
        CurrentTurn = 0;

        if (IngameGUIManager.Exists)
        {
            IngameGUIManager.Instance.HUDViewController.ResetChooseClass();
        }
        saveableBoardActs.Clear();

        priorityActManager.ResetActs();
        quickActManager.ResetActs();
        finalizeActs.Clear();

        ClearControllingPlayer();
        mapVisualizer.ClearMap();

        AnimationCollector.ResetSimulation();
    }

    public void ClearControllingPlayer()
    {
        playerController.Clear();
    }

    /// <summary>
    /// Passes the current MapData to the controller, so it works against whatever map OnMapCreated
    /// last set.
    /// </summary>
    public void SetControllingPlayer(PlayerObject playerObject, Action<NewSaveableBoardAct> callback)
    {
        playerController.StartControlling(playerObject, MapData, callback);
    }

    public void UpdateSubmitButton()
    {
        playerController.UpdateSubmitButton();
    }

    public bool TryGetActionFromControllingPlayer(out NewSaveableBoardAct boardAct)
    {
        return playerController.TryGetSubmittableAction(out boardAct);
    }

    public void ResetOnTileSelected(VisualTile tile)
    {
        playerController.OnTileSelectedReset(tile);
    }

    /// <summary>
    /// Called once a map exists: drops any controlled player, zeroes the running-animation counter,
    /// stores the map and builds a fresh spawner from its spawn data.
    /// </summary>
    public void OnMapCreated(MapData newMapData, MapSpawnData newMapSpawnData)
    {
        ClearControllingPlayer();
        AnimationCollector.runningAnimations.value = 0;
        MapData = newMapData;
        MapObjectSpawner = new MapObjectSpawner(newMapSpawnData);
    }

    /// <summary>
    /// Returns null when there is no visualizer, so callers get no visual object in that case.
    /// </summary>
    public BaseVisualBoardObject OnObjectSpawned(BoardObject spawnObject, Tile tile, bool playInstantiate = false)
    {
        if (mapVisualizer == null)
        {
            return null;
        }
        return mapVisualizer.VisualizeBoardObject(spawnObject, tile, playInstantiate);
    }

    public VisualTile GetVisualTile(Tile tile)
    {
        return mapVisualizer.GetVisualTile(tile);
    }

    /// <summary>
    /// Replay support: loads the recorded acts of turn CurrentTurn+1 into saveableBoardActs. For
    /// example, at CurrentTurn 3 the history needs at least five entries, and entry 4 is read. If
    /// that entry or its act list is missing, it returns false and leaves the current acts
    /// untouched.
    /// </summary>
    public bool TryUseSaveDataActions()
    {
        List<TurnSaveData> saveDatas = historySaveData.turnSaveDatas;
        int nextTurn = CurrentTurn + 1; // This is the turn after the turn that's being simulated!

        if (saveDatas.Count <= nextTurn)
        {
            return false;
        }

        if (saveDatas[nextTurn].boardActSaveDatas == null)
        {
            return false;
        }

        // This is the turn after the turn that's being simulated!
        saveableBoardActs = new List<NewSaveableBoardAct>(saveDatas[nextTurn].boardActSaveDatas);
        return true;
    }

    /// <summary>
    /// The increment comes first so SaveTurnInternal checks the history for the new turn number.
    /// The save comes before the clear so the acts just played are stored with the snapshot.
    /// </summary>
    public void NextInternalTurn()
    {
        CurrentTurn++;
        priorityActManager.ResetActs();

        // Create the savedata for the current turn, once it's simulated and the next turn needs to start.
        SaveTurnInternal();

        // Clear this up as we're about to use for acts in the next turn! (If we're not using saved acts!!!)
        saveableBoardActs.Clear();

        // Once per turn tutorial verification.
        if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetTurnData(out var turnData))
        {
            // Advances the tutorial only when the turn matches the turn the step asks for.
            if (CurrentTurn == turnData.turn)
            {
                Singleton<TutorialStepMessenger>.Instance.NextStep();
            }
        }
    }

    /// <summary>
    /// Reseeds BPRandom from its own next value, so each turn's seed follows deterministically from
    /// the previous random state. GetBoardSaveData then records this new seed in the snapshot.
    /// </summary>
    public void SaveTurnInternal()
    {
        // DO NOT CREATE or ALTER SAVEDATA IF WE'RE CURRENTLY USING SAVEDATA!!!

        // THIS IS REALLLLLY IMPORTANT!!!!  Create a new seed for the next turn! 
        // A Turn should always start with the same seed at the start of each turn, preferably created by the server!
        BPRandom.Create(BPRandom.Next(0, int.MaxValue));

        // If currentTurn doesn't exist, but the TurnSaveData did exist.
        if (!historySaveData.ContainsSaveData(CurrentTurn))
        {
            // Once replay reaches a turn that has no history entry, recording resumes.
            usingSaveData = false;
        }

        // If we're not using saveData, store gameplay data at the 0 phase of the next turn.
        if (!usingSaveData)
        {
            historySaveData.StoreGameSaveData(GetBoardSaveData(), saveableBoardActs);
        }
    }

    /// <summary>
    /// Bundles the map identifier with the save data of MapData, the score manager and BPRandom, so
    /// MapData and ScoreManager must already be set.
    /// </summary>
    public GameSaveData GetBoardSaveData()
    {
        GameSaveData gameSaveData = new GameSaveData(
            GameController.Instance.GameModeData.map,
            MapData.GetSaveData(),
            ScoreManager.GetSaveData(),
            BPRandom.GetSaveData()
        );

        // Pushing gameSaveData through a serialization/deserialization could detect save file corruption early.
        byte[] serializedBytes = ByteArrayWriter.ConvertToByteArray_Safe(gameSaveData);
        GameSaveData serializedTestSaveData = ByteArrayWriter.ConvertToObject(serializedBytes) as GameSaveData;

        return gameSaveData;
    }

    /// <summary>
    /// Installs a loaded history and rebuilds multiplayer data from its players, reusing the
    /// manager's CallSeed, then loads the first non-null turn. The parameter shadows the static
    /// field, hence the qualified assignment.
    /// </summary>
    public void LoadHistorySaveData(BoardHistorySaveData historySaveData)
    {
        // This means the savedata could be loaded multiple times.
        historySaveData.gameModeData.isOnline = false;
        BoardManager.historySaveData = historySaveData;

        GameController.Instance.CacheGameModeData(historySaveData.gameModeData);
        MultiplayerData saveData = new MultiplayerData(
            MultiplayerResponseType.Success,
            historySaveData.gameModeData.map,
            historySaveData.playerData,
            MultiplayerPlayerManager.Instance.CallSeed,
            null,
            false
        );
        MultiplayerPlayerManager.Instance.SetMultiplayerData(saveData);
        // Selects the player entry whose uid equals the history's playingUID as the locally
        // playing player.
        MultiplayerPlayerManager.Instance.playingPlayerData = saveData.playersData.FindSafe((i) => { return i.uid == historySaveData.playingUID; });

        List<TurnSaveData> saveDatas = historySaveData.turnSaveDatas;
        // Loads the first non-null turn entry and stops; if every entry is null, nothing loads.
        for (int index = 0; index < saveDatas.Count; index++)
        {
            if (index >= saveDatas.Count)
            {
                break;
            }

            if (saveDatas[index] == null)
            {
                continue;
            }

            LoadSaveData(index);
            break;
        }
    }

    /// <summary>
    /// Reconnect path: does the same reset as LoadBoard, but the load runs inside
    /// SyncLoadBoardRoutine, which can first wait on the spinner.
    /// </summary>
    public void SyncLoadBoard(GameSaveData gameSaveData)
    {
        // ResetPlayerScores should just grab scores from the gameSaveData and gameSaveData has been serialized/deserialized to test if it's fully compatible.
        ScoreManager.ResetPlayerScores();
        ResetBoard();
        StartCoroutine(SyncLoadBoardRoutine(gameSaveData));
    }

    IEnumerator SyncLoadBoardRoutine(GameSaveData gameSaveData)
    {
        // Only if a spinner is already showing does it swap in the syncing message and wait for
        // the preparation callback. That message is removed once the board has loaded.
        if (UISpinner.IsShowingSpinner())
        {
            UISpinner.UpdateMessage(UISpinnerPriority.PhotonReconnecting, "spinner_photonreconnect_syncing_message");

            bool waitForUI = true;
            UISpinner.PlayBoardSyncPreperationEvent(() => waitForUI = false);
            yield return new WaitWhile(() => waitForUI);
        }

        yield return StartCoroutine(LoadBoardRoutine(gameSaveData));

        if (UISpinner.IsShowingSpinner())
        {
            UISpinner.RemoveMessage(UISpinnerPriority.PhotonReconnecting);
        }
    }

    /// <summary>
    /// Returns the coroutine so callers can yield until the board is rebuilt. Scores are reset
    /// before the board reset.
    /// </summary>
    public Coroutine LoadBoard(GameSaveData gameSaveData)
    {
        // ResetPlayerScores should just grab scores from the gameSaveData and gameSaveData has been serialized/deserialized to test if it's fully compatible.
        ScoreManager.ResetPlayerScores();
        ResetBoard();
        return StartCoroutine(LoadBoardRoutine(gameSaveData));
    }

    /// <summary>
    /// Rebuild order: player data, random seed, object id counter and turn come first, then scores,
    /// tiles, map data and spawner, then scene load and visuals. Only after all of that do the
    /// phases restart.
    /// </summary>
    IEnumerator LoadBoardRoutine(GameSaveData gameSaveData)
    {
        usingSaveData = true;
        // Load Multiplayer Data
        MultiplayerCollectionData[] multiPlayerData = MultiplayerPlayerManager.Instance.MultiplayerData.playersData;
        // Each saved entry p is matched to a live player by uid, so the saved order need not match
        // the live order. The saved array must still have at least as many entries as there are
        // live players.
        for (int p = 0; p < multiPlayerData.Length; p++)
        {
            var newData = new MultiplayerPlayerData(gameSaveData.multiPlayerPlayerData[p]);
            multiPlayerData.Find((j) => { return j.uid == newData.uid; }).UpdateMultiplayerData(newData);
        }

        // Load BPRandom
        BPRandom.Create(gameSaveData.seedData);

        // Load BoardObject UIDs
        BoardObject.currentUniqueIdentifier = gameSaveData.currentBoardObjectID;

        // Load TurnCount
        CurrentTurn = gameSaveData.currentTurn;

        AnimationCollector.ResetSimulation();
        FinalizeCallbacks.Clear();

        // Create New ScoreManager
        CreateNewScoreManager(gameSaveData.scoreData);

        // Create New Map
        TileCollection spawnedTiles = MapGeneration.CreateMap(gameSaveData.mapIdentifier);

        // Create New MapData
        gameSaveData.mapDataSaveData.LoadSaveData(spawnedTiles.tiles, spawnedTiles.ghostTiles);

        // Spawn objects come from the map setting and match rules of the currently cached
        // GameModeData, not from the snapshot.
        GameModeData gameModeData = GameController.Instance.GameModeData;

        MapSpawnData mapSpawnData = DataManager.MapSettingModel.GetMapSpawnObjects(gameModeData.mapSetting, gameModeData.matchRules);

        OnMapCreated(MapData, mapSpawnData);

        // Reset Hud player info after LoadBoard.
        IngameGUIManager.Instance.HUDViewController.BindPlayersFromSaveData(MapData);

        // Both yields wait for the map scene and the visuals before lighting is applied and phases
        // restart.
        yield return mapSceneLoader.Load(false);

        yield return mapVisualizer.VisualizeMap(MapData, false);

        MapSceneLoader.ApplyLighting();

        // LoadBoard needs to start at the next phase since Phase start will assume that the phase has started, but didn't end before we saved the data.
        // CurrentPhase (0) after LoadBoard should start at Phase 1!
        GameSimulation.Instance.StartPhases(gameSaveData.currentPhase + 1);
        // After phases restart, each player flagged wanted has its bounty shown again, with the
        // same bounty passed as both values.
        foreach (PlayerObject player in MapData.playerObjects)
        {
            if (!player.playerData.MatchResolveData.wanted)
            {
                continue;
            }

            int bounty = player.playerData.MatchResolveData.wantedBounty;
            EffectsEvent effectsEvent = EffectsEvent.ShowWantedBounty(player, bounty, bounty, false);
            effectsEvent.RunAnimation();
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Debug command that draws one BPRandom value, advancing the shared random state outside the
    /// simulation.
    /// </summary>
    [CommandHandler(Name = "ForceDSync")]
    public static void ForceDSync()
    {
        BPRandom.Next();
    }

    [CommandHandler(Name = "LoadNextTurn")]
    public static void LoadNextTurnCommand()
    {
        if (!BoardManager.Exists)
        {
            return;
        }

        BoardManager.Instance.LoadNextTurn();
    }

    /// <summary>
    /// Steps forward from CurrentTurn to the next non-null history entry and loads it. For example,
    /// at turn 2 with entry 3 null and entry 4 present, turn 4 is loaded; past the end it only
    /// logs.
    /// </summary>
    public void LoadNextTurn()
    {
        List<TurnSaveData> saveDatas = historySaveData.turnSaveDatas;

        int index = CurrentTurn;
        while (true)
        {
            if (++index >= saveDatas.Count)
            {
                Debug.Log("There is no next turn in the savedata.");
                break;
            }

            if (saveDatas[index] == null)
            {
                continue;
            }

            LoadSaveData(index);
            break;
        }
    }

    [CommandHandler(Name = "LoadPreviousTurn")]
    public static void LoadPreviousTurnCommand()
    {
        if (!BoardManager.Exists)
        {
            return;
        }

        BoardManager.Instance.LoadPreviousTurn();
    }

    /// <summary>
    /// Mirrors LoadNextTurn backwards, skipping null entries. Once the index drops below 0 it only
    /// logs.
    /// </summary>
    public void LoadPreviousTurn()
    {
        List<TurnSaveData> saveDatas = historySaveData.turnSaveDatas;

        int index = CurrentTurn;
        while (true)
        {
            if (--index < 0)
            {
                Debug.Log("There is no next turn in the savedata.");
                break;
            }

            if (saveDatas[index] == null)
            {
                continue;
            }

            LoadSaveData(index);
            break;
        }
    }

    /// <summary>
    /// Loads one history entry by index. It logs and does nothing when the index is past the end or
    /// the entry is null.
    /// </summary>
    public void LoadSaveData(int turn)
    {
        List<TurnSaveData> saveDatas = historySaveData.turnSaveDatas;

        if (turn >= saveDatas.Count)
        {
            Debug.Log("There is no savedata of this turn.");
            return;
        }

        if (saveDatas[turn] == null)
        {
            Debug.Log("There is no savedata of this turn.");
            return;
        }

        LoadBoard(saveDatas[turn].gameSaveData);
    }
}
