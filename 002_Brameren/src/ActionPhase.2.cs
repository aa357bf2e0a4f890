using System.Collections.Generic;
using System;
using System.Collections;
using LinqExtensions;
using UnityEngine;
using Opencoding.NetworkEventSystem;

public class SyncBoardPhase : SyncPhase
{
	private HUDViewController HUDViewController
	{
		get { return SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController; }
	}

	protected override IEnumerator ExecuteSyncRoutine()
	{
		if (!Singleton<GameController>.Instance.GameModeData.isOnline)
			yield break;

		GameSaveData saveData = SingleSceneSingleton<BoardManager>.Instance.GetBoardSaveData();

		byte[] data = ByteArrayWriter.ConvertToByteArray_Safe(saveData);

		int callId = Singleton<GameController>.Instance.CreateCallId(NetworkSyncCallType.BoardState);

		NetworkSyncByteDataNode node = NetworkAllSyncCallBytesHandler.SendSyncCall(callId, data);

		node.StartTimeoutTimer(0);

		yield return node.WaitUntilDone;
		SingleSceneSingleton<MultiplayerPlayerManager>.Instance.LogNode("SyncBoardPhase", node);

		byte[] newValidData = NetworkSyncDataNodeUtil.GetMostCommonData(node.playersData);
		byte[] localData = node.LocalPlayerData;

		bool dsync = false;
		if (newValidData.Length != localData.Length)
		{
			dsync = true;
		}
		else
		{
			for (int i = 0; i < localData.Length; i++)
			{
				if (newValidData[i] != localData[i])
				{
					dsync = true;
					break;
				}
			}
		}

		if (dsync)
		{
			UISpinner.PushMessage(UISpinnerPriority.PhotonReconnecting, "spinner_photonreconnect_syncing_message");

			yield return CoroutineUtil.WaitForSecondsRealtime(0.3f);

			string dsyncErrorLogLocal = "Data local: ";
			string dsyncErrorLogCompare = "Data other: ";
			for (int i = 0; i < localData.Length; i++)
			{
				dsyncErrorLogLocal = dsyncErrorLogLocal + localData[i] + ",";
			}
			for (int i = 0; i < newValidData.Length; i++)
			{
				dsyncErrorLogCompare = dsyncErrorLogCompare + newValidData[i] + ",";
			}
			Debug.LogError("SyncBoardPhase: BoardState was not same! force-set! Log below");
			Debug.LogError(dsyncErrorLogLocal);
			Debug.LogError(dsyncErrorLogCompare);

			saveData = (GameSaveData)ByteArrayWriter.ConvertToObject(newValidData);
			SingleSceneSingleton<BoardManager>.Instance.SyncLoadBoard(saveData);
		}
	}
}

public class SyncCalculationResultPhase : SyncPhase
{
	protected override IEnumerator ExecuteSyncRoutine()
	{
		bool isOnline = Singleton<GameController>.Instance.GameModeData.isOnline;

		if(!isOnline)
		{
            if(!SingleSceneSingleton<BoardManager>.Instance.usingSaveData)
            {
                MetaAnalytics.SendTurnEvent(0, 0);
                MetaAnalytics.ClearInteractionEvents();
            }
			yield break;
		}

		GameSaveData localSaveData = SingleSceneSingleton<BoardManager>.Instance.GetBoardSaveData();

		byte[] data = ByteArrayWriter.ConvertToByteArray_Safe(localSaveData);
		UnityEngine.Debug.Log("Game save data byte array size: " + data.Length);

		int callId = Singleton<GameController>.Instance.CreateCallId(NetworkSyncCallType.BoardState);

		NetworkSyncByteDataNode node = NetworkAllSyncCallBytesHandler.SendSyncCall(callId, data);

		node.StartTimeoutTimer(0);

		yield return node.WaitUntilDone;
		SingleSceneSingleton<MultiplayerPlayerManager>.Instance.LogNode("SyncCalculationResultPhase", node);

		float syncTimeLeft = -1;
		if (SingleSceneSingleton<MultiplayerPlayerManager>.Instance.MultiplayerData.GetRealPlayerCount() != 1)
		{
			syncTimeLeft = node.GetTimeoutTimerTimeLeft();
			Debug.Log("Node is done with timout timer time left = " + syncTimeLeft + "(-1 or 0 basically means time wasn't used)");
		}

        if(!SingleSceneSingleton<BoardManager>.Instance.usingSaveData)
        {
		    MetaAnalytics.SendTurnEvent(data.Length, syncTimeLeft);
            MetaAnalytics.ClearInteractionEvents();
        }

		byte[] newValidData = NetworkSyncDataNodeUtil.GetMostCommonData(node.playersData);
		byte[] localData = node.LocalPlayerData;

		bool dsync = false;
		if (newValidData.Length != localData.Length)
		{
			dsync = true;
		}
		else
		{
			for (int i = 0; i < localData.Length; i++)
			{
				if (newValidData[i] != localData[i])
				{
					dsync = true;
					break;
				}
			}
		}

		if (GameController.PHOTON_FORCED_CALCULATION_DSYNC_TEST)
		{
			dsync = true;
		}

		if (dsync)
		{
			UISpinner.PushMessage(UISpinnerPriority.PhotonReconnecting, "spinner_photonreconnect_syncing_message");

			yield return CoroutineUtil.WaitForSecondsRealtime(0.3f);

			string dsyncErrorLogLocal = "Data local: ";
			string dsyncErrorLogCompare = "Data other: ";
			for (int i = 0; i < localData.Length; i++)
			{
				dsyncErrorLogLocal = dsyncErrorLogLocal + localData[i] + ",";
			}
			for (int i = 0; i < newValidData.Length; i++)
			{
				dsyncErrorLogCompare = dsyncErrorLogCompare + newValidData[i] + ",";
			}
			Debug.LogError("SyncCalculationResultPhase: BoardState was not same! force-set! Log below");
			Debug.LogError(dsyncErrorLogLocal);
			Debug.LogError(dsyncErrorLogCompare);

			GameSaveData saveData = (GameSaveData)ByteArrayWriter.ConvertToObject(newValidData);
			SingleSceneSingleton<BoardManager>.Instance.SyncLoadBoard(saveData);
		}
	}
}

public abstract class SyncPhase : Phase
{
	//sealed는 Overriding을 강제로 막아 놓은 상황임 
	protected sealed override IEnumerator ExecuteRoutine()
	{
		yield return StartCoroutine(ExecuteSyncRoutine());
	}

	protected override IEnumerator ContinueRoutine()
	{
		yield break;
	}

	protected abstract IEnumerator ExecuteSyncRoutine();
}

public class ActionPhase_Tutorial : Phase
{
	private const string GONG_AUDIOKEY = "SfxSharedBellGong00";

	private bool waitingForAct;
	private List<NewSaveableBoardAct> boardActs;

	private List<int> punishIDs;

	protected override IEnumerator ExecuteRoutine()
	{
		MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;

        PhaseData phaseData;
        while (true)
        {
            if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetPhaseData(out phaseData)
                && phaseData.phaseType == PhaseType.Action)
            {
                Singleton<TutorialStepMessenger>.Instance.NextStep();
                continue;
            }

            AdjustAmmoData adjustAmmoData;
            if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetAdjustAmmoData(out adjustAmmoData))
            { 
                PlayerObject targetPlayerObject = mapData.playerObjects.Find((i)=> { return i.playerData.nickName == adjustAmmoData.nickName; });

                int dif = adjustAmmoData.ammo - targetPlayerObject.ammo.GetValue();

                EffectsEvent.AdjustAmmo(targetPlayerObject, dif).RunAnimation();
                Singleton<TutorialStepMessenger>.Instance.NextStep();
                continue;
            }

            ChangeAIData changeAIData;
            if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetChangeAIData(out changeAIData))
            {
                foreach (PlayerObject i in mapData.playerObjects)
                {
                    if (i.playerData.uid == SingleSceneSingleton<PlayerProfile>.Instance.UID)
                        continue;

                    switch (i.classData.playerClass)
                    {
                        case PlayerClassIdentifier.Bandit:
                            if (changeAIData.aiType == AIType.MissPlayer)
                            {
                                i.ChangedAction(new TutorialBanditShootAction_AlwaysMiss(mapData, i), ActionType.ShootAction);
                            }
                            else if (changeAIData.aiType == AIType.NormalShoot)
                            {
                                i.ChangedAction(new TutorialBanditShootAction(mapData, i), ActionType.ShootAction);
                            }
                            break;
                        case PlayerClassIdentifier.Marauder:
                            if (changeAIData.aiType == AIType.MissPlayer)
                            {
                                i.ChangedAction(new TutorialMarauderShootAction_AlwaysMiss(mapData, i), ActionType.ShootAction);
                            }
                            else if (changeAIData.aiType == AIType.NormalShoot)
                            {
                                i.ChangedAction(new TutorialMarauderShootAction(mapData, i), ActionType.ShootAction);
                            }
                            break;
                        case PlayerClassIdentifier.Outlaw:
                            if (changeAIData.aiType == AIType.MissPlayer)
                            {
                                i.ChangedAction(new TutorialOutlawShootAction_AlwaysMiss(mapData, i), ActionType.ShootAction);
                            }
                            else if (changeAIData.aiType == AIType.NormalShoot)
                            {
                                i.ChangedAction(new OutlawShootAction(mapData, i), ActionType.ShootAction);
                            }
                            break;
                        case PlayerClassIdentifier.Sniper:
                            if (changeAIData.aiType == AIType.MissPlayer)
                            {
                                i.ChangedAction(new TutorialSniperShootAction_AlwaysMiss(mapData, i), ActionType.ShootAction);
                            }
                            else if (changeAIData.aiType == AIType.NormalShoot)
                            {
                                i.ChangedAction(new TutorialSniperShootAction(mapData, i), ActionType.ShootAction);
                            }
                            break;
                        case PlayerClassIdentifier.Survivalist:
                            if (changeAIData.aiType == AIType.MissPlayer)
                            {
                                i.ChangedAction(new TutorialSurvivalistFireAction_AlwaysMiss(mapData, i), ActionType.ShootAction);
                            }
                            else if (changeAIData.aiType == AIType.NormalShoot)
                            {
                                i.ChangedAction(new TutorialSurvivalistFireAction(mapData, i), ActionType.ShootAction);
                            }
                            break;
                        case PlayerClassIdentifier.Pugilist:
                            if (changeAIData.aiType == AIType.MissPlayer)
                            {
                                i.ChangedAction(new TutorialPugilistPunchAction_AlwaysMiss(mapData, i), ActionType.ShootAction);
                            }
                            else if (changeAIData.aiType == AIType.NormalShoot)
                            {
                                i.ChangedAction(new PugilistPunchAction(mapData, i), ActionType.ShootAction);
                            }
                            break;
                    }

                    if (changeAIData.aiType == AIType.MoveToPlayer)
                    {
                        i.ChangedAction(new TutorialMoveAction_MoveToPlayer(mapData, i), ActionType.MoveAction);
                    }
                    else if (changeAIData.aiType == AIType.NormalMove)
                    {
                        i.ChangedAction(new TutorialMoveAction(mapData, i), ActionType.MoveAction);
                    }
                }

                Singleton<TutorialStepMessenger>.Instance.NextStep();
                continue;
            }
            
            break;
        }

		while (SingleSceneSingleton<BoardManager>.Instance.stopGame)
			yield return null;

		MatchRules matchRules = Singleton<GameController>.Instance.GameModeData.matchRules;

		if (!mapData.playerObjects.AnySafe((i) => { return !i.playerData.aiControlled; }))
			yield return new WaitForSeconds(1.0f);

		boardActs = new List<NewSaveableBoardAct>();
		waitingForAct = false;
		float turnTime = matchRules.timer;
		System.DateTime currentTime = System.DateTime.Now;

		{
			bool usedSaveData = false;

			ResetTurnActionIndicator();

			foreach (PlayerObject i in mapData.playerObjects)
			{
				if (i.playerData.uid != SingleSceneSingleton<PlayerProfile>.Instance.UID)
					continue;

				BaseTurnTimer turnTimer = null;

                if (!Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetIsTimerDisabled())
                {
                    if (turnTime != -1)
                    {
                        turnTimer = new TutorialTurnTimer();
                        turnTimer.muted.value = false;
                        SingleSceneSingleton<BoardManager>.Instance.turnTimer = turnTimer;

                        turnTimer.Initialize(turnTime);

                        while (turnTimer.IsInitializing())
                        {
                            yield return null;
                        }

                        turnTimer.Start();
						SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.SetNewTurnTimer(turnTimer);
                    }
                }
                else
                {
                    Singleton<TutorialStepMessenger>.Instance.NextStep();
                }

				waitingForAct = true;

				SingleSceneSingleton<BoardManager>.Instance.SetControllingPlayer(i, ControllingPlayerActed);

				while (waitingForAct)
				{
                    PhaseData phaseData2;
                    if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetPhaseData(out phaseData2)
                        && phaseData2.phaseType == PhaseType.PlayerControl)
                    {
                        Singleton<TutorialStepMessenger>.Instance.NextStep();
                    }

					while (SingleSceneSingleton<BoardManager>.Instance.stopGame)
						yield return null;

					if (turnTimer != null && turnTimer.IsFinished())
                    {
						break;
					}

					yield return null;
				}

                if (turnTimer != null)
                {
                    if (turnTimer.IsFinished() && waitingForAct)
                    {
                        AudioController.Play(GONG_AUDIOKEY);
                    }
                    turnTimer.muted.value = true;
                    turnTimer.Stop();
                }


				if (usedSaveData)
					break;
			}

			SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.HideTurnTimer();
			SingleSceneSingleton<BoardManager>.Instance.ClearControllingPlayer();
			SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.ClearResetableHighlight();

			if (!usedSaveData)
			{
				SingleSceneSingleton<BoardManager>.Instance.saveableBoardActs = boardActs;
				SingleSceneSingleton<BoardManager>.Instance.usingSaveData = false;
			}
		}
	}

	private void ControllingPlayerActed(NewSaveableBoardAct boardAct)
	{
		waitingForAct = false;

		if (boardAct != null)
			boardActs.Add(boardAct);

		SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.TriggerTurnAction(0);
	}

	private void ResetTurnActionIndicator()
	{
		MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;
		int uiPlayerCount = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData.Length;
		List<int> inActiverIndeice = new List<int>();

		for (int i = 0; i < mapData.playerObjects.Count; i++)
		{
			if (!mapData.playerObjects[i].canAct.GetValue())
				continue;

			inActiverIndeice.Add(mapData.playerObjects[i].playerData.uiIndex);
		}

		SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.ResetTurnActionIndicator(uiPlayerCount, inActiverIndeice.ToArray());
	}
}
