/*
 * Collects one byte[] payload per player for each numbered call so that all in-game players can
 * wait on a shared sync point. SendSyncCall records the local payload and broadcasts it as Photon
 * event 2, and OnEvent passes other players' copies into the same callList entry through
 * HandleIncomingData. An entry is marked done and dropped once every player in the
 * InGameAndPlaying state has data. It is also rechecked when a player disconnects, and it finishes
 * by itself when its timer runs out. When offline, or when no handler exists, the returned node is
 * done at once and holds only the local data.
 */
using Opencoding.CommandHandlerSystem;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NetworkAllSyncCallBytesHandler : SingleSceneSingleton<NetworkAllSyncCallBytesHandler>
{
	/// <summary>
	/// Open calls keyed by callID; the local send and the remote receipts share one node until the
	/// call completes.
	/// </summary>
	private Dictionary<int, NetworkSyncByteDataNodeEditable> callList = new Dictionary<int, NetworkSyncByteDataNodeEditable>();

	[Serializable]
	public class SendDataNode
	{
		public int callID;
		public byte[] data;

		public SendDataNode()
		{
		}

		public SendDataNode(int callID, byte[] data)
		{
			this.callID = callID;
			this.data = data;
		}

		public SendDataNode(object callData)
		{
			object[] contentList = (object[])callData;
			// A null payload or an array whose length is not 2 leaves callID at 0 and data null; a
			// non-array payload throws at the cast.
			if (contentList == null || contentList.Length != 2)
			{
				return;
			}

			callID = (int)contentList[0];
            data = (byte[])contentList[1];
		}
		
		public object[] GetObjectList()
		{
			// The order must match the object constructor above: index 0 is the id and index 1 is
			// the bytes.
			return new object[]{ callID, data };
		}
	}

	protected override void Awake()
	{
		SetInstance(this);
		PhotonNetwork.OnEventCall += OnEvent;
		CommandHandlers.RegisterCommandHandlers(typeof (NetworkAllSyncCallBytesHandler));
	}

	protected override void OnDestroy()
	{
		CommandHandlers.UnregisterCommandHandlers(typeof (NetworkAllSyncCallBytesHandler));
		PhotonNetwork.OnEventCall -= OnEvent;
		base.OnDestroy();
	}

	private void OnJoinedRoom()
	{
		// Discards partial calls left over from an earlier room.
		callList.Clear();
	}

	public static NetworkSyncByteDataNode SendSyncCall(int callID, byte[] data)
	{
		int playerID = LocalPhotonPlayer.ID;
		NetworkSyncByteDataNodeEditable dataNode = null;
		if (!SingleSceneSingleton<NetworkAllSyncCallBytesHandler>.Exists ||!NetworkConnectionManager.IsConnectedAndReady || !Singleton<GameController>.Instance.GameModeData.isOnline)
		{
			dataNode = new NetworkSyncByteDataNodeEditable(callID);
			dataNode.AddUserData(playerID, data);
			dataNode.SetWaitIsDone();
			return (NetworkSyncByteDataNode)dataNode;
		}

		// The local payload goes in directly rather than through the event, so it can complete a
		// call whose remote data already arrived.
		dataNode = SingleSceneSingleton<NetworkAllSyncCallBytesHandler>.Instance.HandleIncomingData(callID, data, playerID);
		SendDataNode node = new SendDataNode(callID, data);
		// Code 2 is the one OnEvent accepts; the string handler uses 1, so neither handler reads
		// the other's events.
		PhotonNetwork.RaiseEvent(2, node.GetObjectList(), true, null);

		return (NetworkSyncByteDataNode)dataNode;
	}

	private void OnEvent(byte eventcode, object content, int senderid)
	{
		if (eventcode != 2)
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

	private NetworkSyncByteDataNodeEditable HandleIncomingData(int callID, byte[] data, int senderid)
	{
		if (!callList.ContainsKey(callID))
		{
			// The first message for a callID from any player creates the entry, so a remote
			// payload that arrives before the local send still ends up in the node that
			// SendSyncCall returns.
			callList[callID] = new NetworkSyncByteDataNodeEditable(callID);
		}
		NetworkSyncByteDataNodeEditable dataNode = callList[callID];
		dataNode.AddUserData(senderid, data);

		List<int> ids = SingleSceneSingleton<NetworkPlayersManager>.Instance.CreatePhotonPlayerIdListWithState(NetworkPlayerState.InGameAndPlaying);
		if (ids == null)
		{
			// Without a player list the node stays open and is finished later by a disconnect
			// check or by its timer.
			return dataNode;
		}

		if (dataNode.ReceivedAllPlayersData(ids))
		{
			dataNode.SetWaitIsDone();
			// Once removed, a later message with the same callID starts a new node.
			callList.Remove(dataNode.callID);
		}

		return dataNode;
	}

	public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		// Removes the departed player's entries, then rechecks every open call so that one waiting
		// only on that player can finish.
		RemovePlayerCallData(otherPlayer.ID);
		CheckReceivedAllPlayersData();
	}

	private void RemovePlayerCallData(int playerID)
	{
		NetworkSyncByteDataNodeEditable dataNode = null;
		foreach (KeyValuePair<int, NetworkSyncByteDataNodeEditable> kvp in callList)
		{
			dataNode = kvp.Value;
			if (dataNode == null)
			{
				continue;
			}
			dataNode.RemoveUserData(playerID);
		}
	}

	private void CheckReceivedAllPlayersData()
	{
		NetworkSyncByteDataNodeEditable dataNode = null;
		List<int> ids = SingleSceneSingleton<NetworkPlayersManager>.Instance.CreatePhotonPlayerIdListWithState(NetworkPlayerState.InGameAndPlaying);
		if (ids == null)
		{
			// With no player list, all open calls are dropped without being marked done.
			callList.Clear();
			return;
		}
		// Ids are gathered and removed after the loop because removing from a Dictionary while
		// enumerating it throws.
		List<int> receivedAllCallIDs = new List<int>();

		foreach (KeyValuePair<int, NetworkSyncByteDataNodeEditable> kvp in callList)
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

	private class NetworkSyncByteDataNodeEditable : NetworkSyncByteDataNode
	{
		private NetworkSyncTimer syncTimer;

		/// <summary>
		/// While true, an expired timer does not end the wait.
		/// </summary>
		private bool isLocalPlayerReconnected;

		public NetworkSyncByteDataNodeEditable(int callID)
		{
			this.callID = callID;

			// The WaitUntil evaluates this each time it is polled, so an expired timer marks the
			// node done unless the reconnect flag is set.
			waitUntilDone = new WaitUntil(delegate
			{
				if (!isLocalPlayerReconnected && syncTimer != null && syncTimer.IsFinished)
				{
					waitIsDone = true;
				}

				return waitIsDone;
			});
		}

		/// <summary>
		/// Returns -1 when no timer exists, during the sync phase, or when the timer is not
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

		public override void StartTimeoutTimer(float extraTime = 0f, bool isLocalPlayerReconnected = false)
		{
			// A 0.5 value and 5 seconds plus extraTime; for example, an extraTime of 3 gives 8.
			syncTimer = new NetworkSyncTimer("AllSyncTimeout" + callID, 0.5f, 5f + extraTime);
			syncTimer.StartTimer();
			this.isLocalPlayerReconnected = isLocalPlayerReconnected;
		}

		public void AddUserData(int playerId, byte[] data)
		{
			// A duplicate from the same player is ignored, and the first payload is kept.
			if (playersData.ContainsKey(playerId))
			{
				return;
			}

			playersData.Add(playerId, data);
		}

		public void RemoveUserData(int playerId)
		{
			playersData.Remove(playerId);
		}

		/// <summary>
		/// Data from players outside the list does not matter, and an empty list counts as
		/// complete.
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
