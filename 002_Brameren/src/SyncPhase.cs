/*
 * In online games these phases send the local board state as bytes to all players, wait for the
 * sync call to finish, then compare the local bytes with the data
 * NetworkSyncDataNodeUtil.GetMostCommonData picks from every player's data. On a mismatch they
 * push a spinner message, log both byte lists and load the picked board over the local one.
 * SyncPhase seals ExecuteRoutine, so subclasses supply only ExecuteSyncRoutine, and its
 * ContinueRoutine does nothing. SyncCalculationResultPhase also reports turn analytics unless the
 * board came from save data.
 */
using System.Collections;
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
		// Offline games have no other players to compare with, so the phase ends at once.
		if (!Singleton<GameController>.Instance.GameModeData.isOnline)
			yield break;

		GameSaveData saveData = SingleSceneSingleton<BoardManager>.Instance.GetBoardSaveData();

		byte[] data = ByteArrayWriter.ConvertToByteArray_Safe(saveData);

		int callId = Singleton<GameController>.Instance.CreateCallId(NetworkSyncCallType.BoardState);

		NetworkSyncByteDataNode node = NetworkAllSyncCallBytesHandler.SendSyncCall(callId, data);

		node.StartTimeoutTimer(0);

		// The comparison below reads the node's player data, so it waits here until the node is
		// done.
		yield return node.WaitUntilDone;
		SingleSceneSingleton<MultiplayerPlayerManager>.Instance.LogNode("SyncBoardPhase", node);

		byte[] newValidData = NetworkSyncDataNodeUtil.GetMostCommonData(node.playersData);
		byte[] localData = node.LocalPlayerData;

		// A length mismatch is a desync without scanning bytes; otherwise the first differing byte
		// ends the scan, e.g. local {1,2,3} against {1,2,4} stops at index 2.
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

			// Waits 0.3 s of real time, unaffected by Time.timeScale, between pushing the spinner
			// message and reloading the board.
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

			// The local board is replaced by the picked data, so this client's board matches it
			// from here on.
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
            // Offline turns still report analytics, with zero size and time, except when the board
            // was loaded from save data.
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
		// Time left is read only when the real player count is not exactly one; otherwise -1 goes
		// to analytics.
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

		// The test flag forces the reload path even when the bytes match.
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
		// Runs the subclass routine as its own coroutine and waits for it to finish.
		yield return StartCoroutine(ExecuteSyncRoutine());
	}

	protected override IEnumerator ContinueRoutine()
	{
		// Nothing to resume: a sync phase does its work only in ExecuteSyncRoutine.
		yield break;
	}

	protected abstract IEnumerator ExecuteSyncRoutine();
}
