/*
 * Runs one timed turn in which human players each pick a board act, then passes the collected acts
 * to the board manager. ExecuteRoutine registers an indicator refresh for this phase's network
 * call id and then branches to an online or offline routine. Each routine starts a turn timer and
 * runs WaitForAIRoutine alongside the player loop, which sends living players to a
 * controlling-player wait and players without a board object to a class choice. The fields
 * waitingForAct, actDone and boardActs are shared between those handlers and the
 * ControllingPlayerActed callback, which ends the wait and appends the act. After the loop,
 * selected skills and gear are cleared and the controlling player is released.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LinqExtensions;
using UnityEngine;
using Opencoding.NetworkEventSystem;

public class ActionPhase : Phase {

    // This is for the AI wait time
    [SerializeField]
    private AnimationCurve aiWaitTimeCurve;

    /// <summary>
    /// Played once by a handler when the timer runs out while it is still waiting for an act.
    /// </summary>
    private const string GONG_AUDIOKEY = "SfxSharedBellGong00";

    // Both online and offline
    private bool waitingForAct;
    /// <summary>
    /// Set when an act is recorded or the timer expires. In offline mode, when no save data was
    /// used, it decides whether BoardManager.usingSaveData is reset to false.
    /// </summary>
    private bool actDone;

    // Offline only
    private bool usedSaveData;
    /// <summary>
    /// Rebuilt at the start of each routine and appended to by the handlers and by
    /// ControllingPlayerActed.
    /// </summary>
    private List<NewSaveableBoardAct> boardActs;
    /// <summary>
    /// Null means no offline timer is running. StartOfflineTurnTimer creates one only when this is
    /// null, and the player loop nulls it after each player, so each player gets a fresh timer.
    /// </summary>
    private OfflineTurnTimer offlineTurnTimer;

    /// <summary>
    /// Returns the callId for the current Action Phase
    /// </summary>
    /// <returns></returns>
    private int CreateCallIdForCurrentActionPhase() {
        // The first phase is index 0, so add one to make it easier to understand
        var phase    = SingleSceneSingleton<GameSimulation>.Instance.CurrentPhaseIndex + 1;
        // The phase is scaled into the hundreds and the turn into the ten-thousands. For example,
        // CurrentPhaseIndex 2 and CurrentTurn 5 give phasePart 300 and turn 50000, which are
        // passed with the Actions call type.
        var phasePart = SingleSceneSingleton<GameSimulation>.Exists ? phase * 100 : 0;
        // Map Turns can only two digits at best
        var turn = SingleSceneSingleton<BoardManager>.Exists ? SingleSceneSingleton<BoardManager>.Instance.CurrentTurn * 10000 : 0;

        return Singleton<GameController>.Instance.CreateCallIdExplicit(NetworkSyncCallType.Actions, phasePart, turn);
    }

    #region Online

    protected override IEnumerator ExecuteRoutine() {
        // I'm not sure if online also needs this. It  shouldn't hurt it at the very least
        var callId = CreateCallIdForCurrentActionPhase();
        // The subscription is made in both modes. When sync data for this call id arrives,
        // RefreshTurnActionIndicators lights the indicators of the players it contains.
        NetworkAllSyncCallHandler.SubscribeToCallIdEvent(callId, RefreshTurnActionIndicators);

        bool isOnline = Singleton<GameController>.Instance.GameModeData.isOnline;
        if (isOnline) {
            yield return ExecuteRoutine_Online();
        }
        else {
            yield return ExecuteRoutine_Offline();
        }
    }

    /// <summary>
    /// Online: only the local human player acts here. The routine waits for that player's act or
    /// the timer, then waits for the AI routine before storing the acts.
    /// </summary>
    private IEnumerator ExecuteRoutine_Online() {
        MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;

        boardActs     = new List<NewSaveableBoardAct>();
        waitingForAct = false;
        // Online play never replays saved actions, so the board is told not to use save data.
        SingleSceneSingleton<BoardManager>.Instance.usingSaveData = false;
        
        var turnTimer = new OnlineTurnTimer();
        turnTimer.muted.value = false;
        float turnTime = GetCurrentTurnTime();
        SingleSceneSingleton<BoardManager>.Instance.turnTimer = turnTimer;
        // The timer must finish initializing before Start; the log then shows the time left it
        // reported.
        turnTimer.Initialize(turnTime);
        while (turnTimer.IsInitializing())
            yield return null;
        Debug.Log("OnlineTurnTimer::Initialized with time left: " + turnTimer.turnTimeLeft.value);

        turnTimer.Start();

        // Indicators are reset before the HUD receives the new timer, so only players with a
        // living class show as pending.
        ResetTurnActionIndicator();
        SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.SetNewTurnTimer(turnTimer);

        // Runs in parallel with the player wait and is awaited afterwards, so the phase does not
        // end before every AI indicator has been triggered.
        Coroutine waitForAIRoutine = StartCoroutine(WaitForAIRoutine());

        // Handle Players
        var playersData = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.MultiplayerData.playersData;
        foreach (var playerData in playersData) {
            if (playerData.aiControlled) {
                continue;
            }

            // Entries whose uid differs from the local profile's UID are skipped; remote humans
            // are shown through RefreshTurnActionIndicators instead.
            if (playerData.uid != SingleSceneSingleton<PlayerProfile>.Instance.UID) {
                continue;
            }

            var playerObject = mapData.GetPlayerObject_UID(playerData.uid, false);
            // A null player object is handled as a dead player who may respawn with a remaining
            // class.
            if (playerObject != null) {
                yield return HandleActionAlivePlayer_Online(playerObject, turnTimer);
            }
            else {
                yield return HandleActionDeadPlayer_Online(playerData, turnTimer);
            }
        }

        yield return waitForAIRoutine;

        // gear & skill resetted manually by NetworkSyncData.
        foreach (var playerData in playersData) {
            if (playerData.aiControlled) {
                continue;
            }

            if (playerData.uid != SingleSceneSingleton<PlayerProfile>.Instance.UID) {
                continue;
            }

            var playerObject = mapData.GetPlayerObject_UID(playerData.uid);
            if (playerObject == null) {
                continue;
            }

            if (playerObject.activeSkill != null) {
                playerObject.activeSkill.UnSelectActiveSkill();
            }
            playerObject.selectedGear.value = null;
        }

        SingleSceneSingleton<BoardManager>.Instance.ClearControllingPlayer();

        // The acts are handed over in every online case; a timed-out player contributes a punish
        // act.
        SingleSceneSingleton<BoardManager>.Instance.saveableBoardActs = boardActs;
    }

    private IEnumerator HandleActionAlivePlayer_Online(PlayerObject playerObject, BaseTurnTimer turnTimer) {
        waitingForAct = true;
        // ControllingPlayerActed is passed as the callback; it ends the loop below when the player
        // commits, or cancels with a null act.
        SingleSceneSingleton<BoardManager>.Instance.SetControllingPlayer(playerObject, ControllingPlayerActed);
        float startWait = Time.realtimeSinceStartup;

        Debug.Log("ActionPhase Waiting for Act " + Time.realtimeSinceStartup);
        // The loop exits on the callback or when the timer finishes; a timeout also marks actDone.
        while (waitingForAct) {
            if (turnTimer.IsFinished()) {
                Debug.Log("ActionPhase TurnTimer finished! Ending waiting for act loop");
                actDone = true;
                break;
            }

            yield return null;
        }
        
        Debug.Log("ActionPhase Done waiting for Act " + Time.realtimeSinceStartup);

        // Extra diagnostics are logged when the wait lasted under 10 ms, that is, when it ended
        // before the player could realistically act.
        if ((Time.realtimeSinceStartup - startWait) < 0.010f) {
            Debug.Log("ActionPhase waiting for act took less than 0.01 seconds! Logging extra details:");
            Debug.Log("PhotonRoom is null? " + (PhotonNetwork.room == null));
            Debug.Log("Photon connected and ready? = " + PhotonNetwork.connectedAndReady);
        }

        if (turnTimer.IsFinished() && waitingForAct) {
            AudioController.Play(GONG_AUDIOKEY);
        }

        turnTimer.muted.value = true;

        NewSaveableBoardAct boardAct;
        // On a timeout, any pending action from the controlling player is still taken and counts
        // as the player's act.
        if (waitingForAct && SingleSceneSingleton<BoardManager>.Instance.TryGetActionFromControllingPlayer(out boardAct)) {
            waitingForAct = false;
            actDone       = true;

            boardActs.Add(boardAct);
        }

        SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.TriggerTurnAction(playerObject.playerData.uiIndex);

        // If nothing was obtained, the player is given a punish act for this turn.
        if (waitingForAct) {
            boardActs.Add(new SaveablePunishAct(playerObject));
        }
    }

    /// <summary>
    /// Chooses which non-dead class a player without a board object respawns as. A player with no
    /// such class adds no act and leaves the indicator untouched.
    /// </summary>
    public IEnumerator HandleActionDeadPlayer_Online(MultiplayerCollectionData playerData, BaseTurnTimer turnTimer) {
        var unDeadClasses = playerData.selectedClasses.WhereSafeList(i => i.dead == false);
        if (unDeadClasses.Count == 0) {
            yield break;
        }

        // If only one undead no need to wait to spawn
        if (unDeadClasses.Count == 1) {
            // With one candidate there is no choice, so the spawn is recorded at once using its
            // index in selectedClasses. For example, classes [dead, alive, dead] spawn index 1.
            boardActs.Add(new SaveableSpawnPlayerAct(playerData.selectedClasses.IndexOf(unDeadClasses[0]), playerData.uid));
            SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.TriggerTurnAction(playerData.uiIndex);
            yield break;
        }

        waitingForAct = true;

        SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.EnableChooseClass(playerData, ControllingPlayerActed);

        while (waitingForAct) {
            if (turnTimer.IsFinished()) {
                Debug.Log("ActionPhase TurnTimer finished! Ending waiting for act loop");
                actDone = true;
                break;
            }

            yield return null;
        }

        SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.DisableChooseClass();

        if (turnTimer.IsFinished() && waitingForAct) {
            AudioController.Play(GONG_AUDIOKEY);
        }

        turnTimer.muted.value = true;

        // On a timeout the first non-dead class is spawned. For example, [dead, alive, alive]
        // falls back to index 1.
        if (waitingForAct) {
            boardActs.Add(new SaveableSpawnPlayerAct(playerData.selectedClasses.IndexOf(unDeadClasses[0]), playerData.uid));
        }

        SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.TriggerTurnAction(playerData.uiIndex);
    }

    #endregion

    #region Offline

    /// <summary>
    /// Offline: every non-AI player acts in turn on the same device. A fresh timer is created per
    /// player, and saved actions can replace the rest of the loop.
    /// </summary>
    private IEnumerator ExecuteRoutine_Offline() {
        MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;

        boardActs     = new List<NewSaveableBoardAct>();
        waitingForAct = false;

        // We don't know the time since we may have added a new save data at the end which means it isn't usable from another restart
        ResetTurnActionIndicator();

        var currentTime = System.DateTime.Now;
        var waitForAIRoutine = StartCoroutine(WaitForAIRoutine());

        usedSaveData     = false;
        actDone          = false;
        offlineTurnTimer = null;

        float turnTime = GetCurrentTurnTime();

        // Start first turn timer
        yield return StartOfflineTurnTimer(turnTime);
        
        // Handle Players
        var playersData = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.MultiplayerData.playersData;
        foreach (var playerData in playersData) {
            if (playerData.aiControlled) {
                continue;
            }

            yield return StartOfflineTurnTimer(turnTime);
            
            var playerObject = mapData.GetPlayerObject_UID(playerData.uid, false);
            if (playerObject != null) {
                yield return HandleActionAlivePlayer_Offline(playerObject);
            }
            else {
                yield return HandleActionDeadPlayer_Offline(playerData);
            }
            
            // We delete the timer here to make sure the UI isn't activated for too long and the game doesn't continue with activations since saving saves every activation
            offlineTurnTimer = null;
            
            // If using save data we have to stop the loop
            if (usedSaveData) {
                break;
            }
        }
        
        offlineTurnTimer = null;
        
        // With saved actions, the collected acts are not stored and the AI wait is not awaited;
        // every AI indicator is triggered immediately instead.
        if (usedSaveData) {
            SingleSceneSingleton<BoardManager>.Instance.usingSaveData = true;
            
            var lastAIs = mapData.playerObjects.WhereSafe(p => p.playerData.aiControlled);
            // Trigger AIs
            foreach (var lastAI in lastAIs) {
                SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.TriggerTurnAction(lastAI.playerData.uiIndex);
            }
        }
        else {
            yield return waitForAIRoutine;
            SingleSceneSingleton<BoardManager>.Instance.saveableBoardActs = boardActs;
            
            // A real act, or a timeout, in this turn leaves the board no longer in save-data mode.
            if (actDone) {
                SingleSceneSingleton<BoardManager>.Instance.usingSaveData = false;
            }
        }

        // Unlike the online cleanup, this runs for every non-AI player.
        foreach (var playerData in playersData) {
            if (playerData.aiControlled) {
                continue;
            }

            var playerObject = mapData.GetPlayerObject_UID(playerData.uid);
            if (playerObject == null) {
                continue;
            }

            if (playerObject.activeSkill != null) {
                playerObject.activeSkill.UnSelectActiveSkill();
            }
            playerObject.selectedGear.value = null;
        }

        SingleSceneSingleton<BoardManager>.Instance.ClearControllingPlayer();
    }

    private IEnumerator HandleActionAlivePlayer_Offline(PlayerObject playerObject) {
        waitingForAct = true;

        SingleSceneSingleton<BoardManager>.Instance.SetControllingPlayer(playerObject, ControllingPlayerActed);

        while (waitingForAct) {
            // Left Shift must be held while Down Arrow is pressed this frame. The loop only breaks
            // if TryUseSaveDataActions succeeds.
            if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.DownArrow)) {
                if (SingleSceneSingleton<BoardManager>.Instance.TryUseSaveDataActions()) {
                    usedSaveData = true;
                    actDone      = false;
                    break;
                }
            }

            // The timer is assumed to be non-null here, because the player loop always starts one
            // before calling this handler.
            if (offlineTurnTimer.IsFinished()) {
                actDone = true;
                break;
            }

            yield return null;
        }

        offlineTurnTimer.muted.value = true;

        if (offlineTurnTimer.IsFinished() && waitingForAct) {
            AudioController.Play(GONG_AUDIOKEY);
        }

        // The steps after the loop match the online handler: take a pending action on timeout,
        // else record a punish act.
        NewSaveableBoardAct boardAct;
        if (waitingForAct && SingleSceneSingleton<BoardManager>.Instance.TryGetActionFromControllingPlayer(out boardAct)) {
            waitingForAct = false;
            actDone       = true;

            boardActs.Add(boardAct);
        }

        if (waitingForAct) {
            boardActs.Add(new SaveablePunishAct(playerObject));
        }

        SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.TriggerTurnAction(playerObject.playerData.uiIndex);
    }

    private IEnumerator HandleActionDeadPlayer_Offline(MultiplayerCollectionData playerData) {
        var unDeadClasses = playerData.selectedClasses.WhereSafeList(i => i.dead == false);
        if (unDeadClasses.Count == 0) {
            yield break;
        }

        // If only one undead no need to wait to spawn
        if (unDeadClasses.Count == 1) {
            boardActs.Add(new SaveableSpawnPlayerAct(playerData.selectedClasses.IndexOf(unDeadClasses[0]), playerData.uid));
            SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.TriggerTurnAction(playerData.uiIndex);
            yield break;
        }

        waitingForAct = true;

        SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.EnableChooseClass(playerData, ControllingPlayerActed);

        while (waitingForAct) {
            if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.DownArrow)) {
                if (SingleSceneSingleton<BoardManager>.Instance.TryUseSaveDataActions()) {
                    usedSaveData = true;
                    actDone      = false;
                    break;
                }
            }

            if (offlineTurnTimer.IsFinished()) {
                Debug.Log("ActionPhase TurnTimer finished! Ending waiting for act loop");
                actDone = true;
                break;
            }

            yield return null;
        }

        // After saved actions the class chooser is reset rather than disabled.
        if (usedSaveData) {
            SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.ResetChooseClass();
        }
        else {
            SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.DisableChooseClass();
        }

        if (offlineTurnTimer.IsFinished() && waitingForAct) {
            AudioController.Play(GONG_AUDIOKEY);
        }

        offlineTurnTimer.muted.value = true;

        // If nothing was chosen, the first non-dead class is spawned, as in the online handler.
        if (waitingForAct) {
            boardActs.Add(new SaveableSpawnPlayerAct(playerData.selectedClasses.IndexOf(unDeadClasses[0]), playerData.uid));
        }

        SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.TriggerTurnAction(playerData.uiIndex);
    }

    /// <summary>
    /// Does nothing while a timer already exists. The timer is stored in the field only after it
    /// has started, so handlers never see a timer that is still initializing.
    /// </summary>
    private IEnumerator StartOfflineTurnTimer(float turnTime) {
        if (offlineTurnTimer != null) {
            yield break;
        }
        
        var turnTimer = new OfflineTurnTimer();
        turnTimer.muted.value = false;
        SingleSceneSingleton<BoardManager>.Instance.turnTimer = turnTimer;
        turnTimer.Initialize(turnTime);
        
        while (turnTimer.IsInitializing())
            yield return null;

        turnTimer.Start();

        SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.SetNewTurnTimer(turnTimer);

        offlineTurnTimer = turnTimer;
    }

    #endregion

    #region Shared Online + Offline

    void ResetTurnActionIndicator() {
        var playersData              = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData;
        // Only players with at least one non-dead class are marked as pending; their uiIndex
        // values are passed along with their count.
        var uiIndiciesForPlayingData = playersData.WhereSafe(i => i.selectedClasses.AnySafe(j => j.dead == false)).SelectSafeArray(i => i.uiIndex);
        SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.ResetTurnActionIndicator(uiIndiciesForPlayingData.Length, uiIndiciesForPlayingData);
    }

    private IEnumerator WaitForAIRoutine() {
        MultiplayerCollectionData[] playerDatas = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData;
        // aiPlayers need to be shuffled since a sent event is essentially a lerp animation, the sent events are played after doing all of the lerp anims
        var aiPlayers = playerDatas.WhereSafeList(i => i.aiControlled && i.selectedClasses.AnySafe(j => j.dead == false));
        aiPlayers.Shuffle();

        if (aiPlayers.Count == 0) {
            yield break;
        }

        // make it so that AIs feel like
        // actual players, they should seem
        // like they're comleting actions realistically
        float randomTime  = (float)BPRandom.NextDouble();
        float randomValue = aiWaitTimeCurve.Evaluate(randomTime);

        float minRandomWaitTime   = 1f;
        float randomAddedWaitTime = 2f;
        // The total wait is 1 + 2 × the curve value, in seconds. For example, a curve value of 0.5
        // gives 2 s; split among 4 AIs, that is 0.5 s each after the initial 1 s, so the last
        // indicator fires at 3 s.
        float randomWaitTime      = minRandomWaitTime + (randomValue * randomAddedWaitTime);

        float waitTimePerAI = randomWaitTime / aiPlayers.Count;

        float initialWaitTime = 1f;
        yield return new WaitForSeconds(initialWaitTime);

        foreach (var playerData in aiPlayers) {
            yield return new WaitForSeconds(waitTimePerAI);
            SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.TriggerTurnAction(playerData.uiIndex);
        }
    }

    /// <summary>
    /// Each photon id key in the node lights the indicator of every player whose photonId matches
    /// it.
    /// </summary>
    private void RefreshTurnActionIndicators(NetworkSyncDataNode node) {
        foreach (var entry in node.playersData) {
            var photonId = entry.Key;

            var players = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData;
            for (int i = 0; i < players.Length; i++) {
                if (players[i].photonId == photonId) {
                    SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.TriggerTurnAction(players[i].uiIndex);
                }
            }
        }
    }

    /// <summary>
    /// A null act still ends the wait but records nothing. Because waitingForAct is then false, the
    /// handler adds no punish or spawn fallback.
    /// </summary>
    private void ControllingPlayerActed(NewSaveableBoardAct boardAct) {
        waitingForAct = false;
        if (boardAct != null) {
            actDone = true;
            boardActs.Add(boardAct);
        }
    }

    private float GetCurrentTurnTime() {
        MatchRules matchRules = Singleton<GameController>.Instance.GameModeData.matchRules;
        MapData    mapData    = SingleSceneSingleton<BoardManager>.Instance.MapData;

        // Once the sudden-death pre-stage has started, the sudden-death timer replaces the normal
        // one; with no sudden-death data, the normal timer is used.
        bool  suddenDeathPreEntered = mapData.suddenDeath != null && mapData.suddenDeath.startedPre;
        float turnTime              = matchRules.timer;
        if (suddenDeathPreEntered) {
            turnTime = matchRules.suddenDeathTimer;
        }

        return turnTime;
    }

    #endregion
}
