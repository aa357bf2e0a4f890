/*
 * Gathers one string payload per player for each numbered call, using Photon event 1, so that
 * every in-game player can wait on a shared sync point. SendSyncCall stores the local payload and
 * broadcasts it, and OnEvent passes remote copies into the same callList entry through
 * HandleIncomingData. Listeners registered per callID are invoked on every incoming payload,
 * before the completion check. An entry completes when all InGameAndPlaying players have data,
 * when a disconnect recheck finds it complete, or when its timer expires. Offline, or without a
 * handler instance, the returned node is done immediately.
 */
using Opencoding.CommandHandlerSystem;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NetworkAllSyncCallHandler : SingleSceneSingleton<NetworkAllSyncCallHandler>
{
	private Dictionary<int, NetworkSyncDataNodeEditable> callList = new Dictionary<int, NetworkSyncDataNodeEditable>();
	/// <summary>
	/// Static, so subscriptions outlive handler instances; they are cleared only on joining a room
	/// or when no player list is available.
	/// </summary>
	private static Dictionary<int, Action<NetworkSyncDataNode>> onDataReceivedFromPlayerEvents = new Dictionary<int, Action<NetworkSyncDataNode>>();

	[Serializable]
	public class SendDataNode
	{
		public int callID;
		public string data = string.Empty;

		public SendDataNode()
		{
		}

		public SendDataNode(int callID, string data)
		{
			this.callID = callID;
			this.data = data;
		}

		public SendDataNode(object callData)
		{
			object[] contentList = (object[])callData;
			if (contentList == null || contentList.Length != 2)
			{
				return;
			}

			callID = (int) contentList[0];
			data = (string) contentList[1];
		}
		
		public object[] GetObjectList()
		{
			return new object[]{ callID, data };
		}
	}

	protected override void Awake()
	{
		SetInstance(this);
		PhotonNetwork.OnEventCall += OnEvent;
		CommandHandlers.RegisterCommandHandlers(typeof (NetworkAllSyncCallHandler));
	}

	protected override void OnDestroy()
	{
		CommandHandlers.UnregisterCommandHandlers(typeof (NetworkAllSyncCallHandler));
		PhotonNetwork.OnEventCall -= OnEvent;
		base.OnDestroy();
	}

	public static void SubscribeToCallIdEvent(int callId, Action<NetworkSyncDataNode> OnReceivedDataFromPlayer)
	{
		if (!onDataReceivedFromPlayerEvents.ContainsKey(callId))
		{
			// A null placeholder is enough, because += on a null delegate produces the handler
			// itself.
			onDataReceivedFromPlayerEvents.Add(callId, null);
		}
		onDataReceivedFromPlayerEvents[callId] += OnReceivedDataFromPlayer;
	}

	public static void UnsubscribeFromCallIdEvent(int callId, Action<NetworkSyncDataNode> OnReceivedDataFromPlayer)
	{
		if (onDataReceivedFromPlayerEvents.ContainsKey(callId))
		{
			// Removing the last handler leaves a null value under the key, which
			// HandleIncomingData checks before invoking.
			onDataReceivedFromPlayerEvents[callId] -= OnReceivedDataFromPlayer;
		}
	}

	private void OnJoinedRoom()
	{
		callList.Clear();
		// Joining a room wipes all subscriptions as well, so a subscription made earlier is lost.
		onDataReceivedFromPlayerEvents.Clear();
	}

	public static NetworkSyncDataNode SendSyncCall(int callID, string data)
	{
		int playerID = LocalPhotonPlayer.ID;
		NetworkSyncDataNodeEditable dataNode = null;
		if (!SingleSceneSingleton<NetworkAllSyncCallHandler>.Exists || !NetworkConnectionManager.IsConnectedAndReady || !Singleton<GameController>.Instance.GameModeData.isOnline)
		{
			dataNode = new NetworkSyncDataNodeEditable(callID);
			dataNode.AddPlayerData(playerID, data);
			dataNode.SetWaitIsDone();
			return (NetworkSyncDataNode)dataNode;
		}

		// The local payload is added directly, so local listeners also fire for the local player's
		// own data.
		dataNode = SingleSceneSingleton<NetworkAllSyncCallHandler>.Instance.HandleIncomingData(callID, data, playerID);
		SendDataNode node = new SendDataNode(callID, data);
		// Event code 1 is the one OnEvent accepts; the bytes handler uses 2.
		PhotonNetwork.RaiseEvent(1, node.GetObjectList(), true, null);

		return (NetworkSyncDataNode)dataNode;
	}

	private void OnEvent(byte eventcode, object content, int senderid)
	{
		if (eventcode != 1)
		{
			return;
		}

		SendDataNode node = new SendDataNode(content);
		if (node == null)
		{
			return;
		}

		HandleIncomingData(node.callID, node.data, senderid);
	}

	private NetworkSyncDataNodeEditable HandleIncomingData(int callID, string data, int senderid)
	{
		if (!callList.ContainsKey(callID))
		{
			// Whichever player's payload arrives first creates the entry, and later sends or
			// receipts reuse it.
			callList[callID] = new NetworkSyncDataNodeEditable(callID);
		}
		NetworkSyncDataNodeEditable dataNode = callList[callID];
		dataNode.AddPlayerData(senderid, data);

		if (onDataReceivedFromPlayerEvents.ContainsKey(callID) && onDataReceivedFromPlayerEvents[callID] != null)
		{
			// Listeners receive the node while it may still be waiting, and its data reflects only
			// the players heard from so far.
			onDataReceivedFromPlayerEvents[callID]((NetworkSyncDataNode)dataNode);
		}

		List<int> ids = SingleSceneSingleton<NetworkPlayersManager>.Instance.CreatePhotonPlayerIdListWithState(NetworkPlayerState.InGameAndPlaying);
		if (ids == null)
		{
			return dataNode;
		}

		// Completion is checked after the listeners run, so they see each payload before the node
		// is removed.
		if (dataNode.ReceivedAllPlayersData(ids))
		{
			dataNode.SetWaitIsDone();
			callList.Remove(dataNode.callID);
		}

		return dataNode;
	}

	public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		// Drops the departed player's data, then rechecks the open calls so that any waiting only
		// on that player can finish.
		RemovePlayerCallData(otherPlayer.ID);
		CheckReceivedAllPlayersData();
	}

	private void RemovePlayerCallData(int playerID)
	{
		NetworkSyncDataNodeEditable dataNode = null;
		foreach (KeyValuePair<int, NetworkSyncDataNodeEditable> kvp in callList)
		{
			dataNode = kvp.Value;
			if (dataNode == null)
			{
				continue;
			}
			dataNode.RemovePlayerData(playerID);
		}
	}

	private void CheckReceivedAllPlayersData()
	{
		NetworkSyncDataNodeEditable dataNode = null;
		List<int> ids = SingleSceneSingleton<NetworkPlayersManager>.Instance.CreatePhotonPlayerIdListWithState(NetworkPlayerState.InGameAndPlaying);
		if (ids == null)
		{
			// All open calls and all listener subscriptions are discarded here without the calls
			// being marked done.
			callList.Clear();

			onDataReceivedFromPlayerEvents.Clear();

			return;
		}
		// Completed ids are removed after the loop because changing the Dictionary during
		// enumeration throws.
		List<int> receivedAllCallIDs = new List<int>();

		foreach (KeyValuePair<int, NetworkSyncDataNodeEditable> kvp in callList)
		{
			dataNode = kvp.Value;
			if (dataNode == null)
			{
				continue;
			}

			if (dataNode.ReceivedAllPlayersData(ids))
			{
				dataNode.SetWaitIsDone();
				receivedAllCallIDs.Add(dataNode.callID);
			}
		}

		foreach (int receivedAllCallID in receivedAllCallIDs)
		{
			callList.Remove(receivedAllCallID);
		}
	}

	private static PhotonPlayer LocalPhotonPlayer
	{
		get { return PhotonNetwork.player; }
	}

	private class NetworkSyncDataNodeEditable : NetworkSyncDataNode
	{
		private NetworkSyncTimer syncTimer;

		public NetworkSyncDataNodeEditable(int callID)
		{
			this.callID = callID;

			waitUntilDone = new WaitUntil(delegate
			{
				// There is no reconnect exception here: an expired timer always finishes the wait.
				if (syncTimer != null && syncTimer.IsFinished)
				{
					SetWaitIsDone();
				}

				return waitIsDone;
			});
		}

		/// <summary>
		/// Returns -1 when there is no timer, during the sync phase, or when the timer is not
		/// waiting; otherwise it returns the remaining time.
		/// </summary>
		public override float GetTimeoutTimerTimeLeft()
		{
			if (syncTimer == null)
			{
				return -1f;
			}

			if (syncTimer.IsSyncWaiting)
			{
				return -1f;
			}

			if (!syncTimer.IsWaiting)
			{
				return -1f;
			}

			return syncTimer.WaitingTimeLeft;
		}

		public override void StartTimeoutTimer(float extraTime = 0f)
		{
			// A 0.5 value and 5 seconds plus extraTime; for example, an extraTime of 2 gives 7.
			syncTimer = new NetworkSyncTimer("AllSyncTimeout" + callID, 0.5f, 5f + extraTime);
			syncTimer.StartTimer();
		}

		/// <summary>
		/// An empty list counts as complete, and extra players in the data are ignored.
		/// </summary>
		public bool ReceivedAllPlayersData(List<int> playerIds)
		{
			foreach (int id in playerIds)
			{
				if (!playersData.ContainsKey(id))
				{
					return false;
				}
			}
			return true;
		}

		public void SetWaitIsDone()
		{
			waitIsDone = true;
		}
	}
}
