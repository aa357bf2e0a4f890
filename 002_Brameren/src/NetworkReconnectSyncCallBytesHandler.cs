/*
 * Collects one byte payload per player for a shared sync point and signals when every active
 * player has contributed. SendSyncCall stores the local payload in the single activeCall node and
 * broadcasts it with event code 2. OnEvent feeds payloads from other clients into that same node,
 * so whichever arrives first creates it. Once the node holds data for every id in the
 * InGameAndPlaying and Reconnected lists, it is marked done and activeCall is cleared so the next
 * call starts empty. Callers keep the returned node and wait on its WaitUntilDone.
 */
using System.Collections.Generic;
using UnityEngine;

public class NetworkReconnectSyncCallBytesHandler : SingleSceneSingleton<NetworkReconnectSyncCallBytesHandler>
{
    #region CONSTANTS

    /// <summary>
    /// Every sync payload carries this tag; received events with another callID are ignored.
    /// </summary>
    private const int SYNC_CALL_ID = -2;

    #endregion

    [System.Serializable]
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

        /// <summary>
        /// Rebuilds a node from a payload laid out by GetObjectList as [callID, data]. A null
        /// payload, or one without exactly two entries, leaves callID at 0 and data null, and
        /// OnEvent then drops it because 0 does not match the sync tag.
        /// </summary>
        public SendDataNode(object callData)
        {
            object[] dataList = (object[])callData;
            if (dataList == null || dataList.Length != 2)
            {
                return;
            }

            callID = (int)dataList[0];
            data = (byte[])dataList[1];
        }

        public object[] GetObjectList()
        {
             return new object[] { callID, data }; 
        }
    }

    private class NetworkSyncByteDataNodeEditable : NetworkSyncByteDataNode
    {
        private NetworkSyncTimer syncTimer;
        private bool isLocalPlayerReconnected;

        public NetworkSyncByteDataNodeEditable()
        {
            callID = SYNC_CALL_ID;
            // Unity polls this predicate while a coroutine yields on it. Besides the normal done
            // flag, it ends the wait once the shared timer has finished, unless this client
            // started the timer as a reconnecting player.
            waitUntilDone = new WaitUntil(() =>
            {
                // safety fallback incase processing the data and triggering done ducked out
                if (!isLocalPlayerReconnected && syncTimer != null && syncTimer.IsFinished)
                {
                    waitIsDone = true;
                }

                return waitIsDone;
            });
        }

        /// <summary>
        /// Returns -1 when there is no timer, during the sync window, or after the wait window.
        /// Otherwise it returns the seconds left, e.g. 3.5 when 1.5 of 5 seconds have passed.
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
            
            Debug.Log($"{syncTimer.LogTimer()}");
            
            return syncTimer.WaitingTimeLeft;
        }

        /// <summary>
        /// The wait window is 5 seconds plus extraTime and follows a 0.5 second sync window. The
        /// key includes callID, so all clients read the same room properties.
        /// </summary>
        public override void StartTimeoutTimer(float extraTime = 0f, bool isLocalPlayerReconnected = false)
        {
            const float SYNC_TIME = 0.5f;
            float waitTime = 5f + extraTime;
            syncTimer = new NetworkSyncTimer("AllSyncTimeout" + callID.ToString(), SYNC_TIME, waitTime);

            syncTimer.StartTimer();

            this.isLocalPlayerReconnected = isLocalPlayerReconnected;
        }

        /// <summary>
        /// A later payload from the same player replaces the earlier one.
        /// </summary>
        public void AddUserData(int playerId, byte[] data)
        {
            if (playersData.ContainsKey(playerId))
            {
                playersData[playerId] = data;
            }
            else
            {
                playersData.Add(playerId, data);
            }
        }

        public void RemoveUserData(int playerId)
        {
            playersData.Remove(playerId);
        }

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


    private NetworkSyncByteDataNodeEditable activeCall;

    #region INTERNAL

    protected override void Awake()
    {
        SetInstance(this);
        PhotonNetwork.OnEventCall += OnEvent;
    }

    protected override void OnDestroy()
    {
        PhotonNetwork.OnEventCall -= OnEvent;
        base.OnDestroy();
    }

    /// <summary>
    /// Drops any half-collected call so payloads from a previous room cannot complete a new one.
    /// </summary>
    void OnJoinedRoom()
    {
        activeCall = null;
    }

    #endregion

    #region PUBLIC

    static PhotonPlayer LocalPhotonPlayer { get { return PhotonNetwork.player; } }

    /// <summary>
    /// Offline, returns a node that already holds the local payload and is done, so callers wait on
    /// it the same way in both cases.
    /// </summary>
    public static NetworkSyncByteDataNode SendSyncCall(byte[] data)
    {
        int playerID = LocalPhotonPlayer.ID;

        NetworkSyncByteDataNodeEditable syncCall = null;

        if (!SingleSceneSingleton<NetworkReconnectSyncCallBytesHandler>.Exists ||
            !NetworkConnectionManager.IsConnectedAndReady ||
            !Singleton<GameController>.Instance.GameModeData.isOnline)
        {
            syncCall = new NetworkSyncByteDataNodeEditable();
            syncCall.AddUserData(playerID, data);
            syncCall.SetWaitIsDone(); // no sync call needed if not online and in a room
            return syncCall;
        }

        // The local payload is recorded directly because, with no options passed, PUN raises the
        // event only to the other clients.
        syncCall = SingleSceneSingleton<NetworkReconnectSyncCallBytesHandler>.Instance.HandleIncomingData(data, playerID);

        SendDataNode sendDataNode = new SendDataNode(SYNC_CALL_ID, data);
        PhotonNetwork.RaiseEvent(2, sendDataNode.GetObjectList(), true, null);

        return syncCall;
    }

    /// <summary>
    /// Abandons the call in progress; nodes already handed out keep their data but are no longer
    /// completed by this handler.
    /// </summary>
    public static void ForceClearSyncCallId()
    {
        if (!SingleSceneSingleton<NetworkReconnectSyncCallBytesHandler>.Exists)
        {
            return;
        }

        SingleSceneSingleton<NetworkReconnectSyncCallBytesHandler>.Instance.activeCall = null;
    }

    void OnEvent(byte eventcode, object content, int senderid)
    {
        if (eventcode != 2)
        {
            return;
        }

        SendDataNode sendDataNode = new SendDataNode(content);
        if (sendDataNode == null)
        {
            return;
        }

        if (sendDataNode.callID != SYNC_CALL_ID)
        {
            return;
        }

        HandleIncomingData(sendDataNode.data, senderid);
    }

    /// <summary>
    /// Example: with players 1 and 2 active, a payload from 1 leaves the node waiting. The payload
    /// from 2 completes it, sets the done flag and clears activeCall, and the returned node still
    /// holds both payloads.
    /// </summary>
    private NetworkSyncByteDataNodeEditable HandleIncomingData(byte[] data, int senderid)
    {
        if (activeCall == null)
        {
            activeCall = new NetworkSyncByteDataNodeEditable();
        }
        NetworkSyncByteDataNodeEditable callData = activeCall;

        callData.AddUserData(senderid, data);

        List<int> listOfPlayersIds = new List<int>();
        listOfPlayersIds.AddRange(SingleSceneSingleton<NetworkPlayersManager>.Instance.CreatePhotonPlayerIdListWithState(NetworkPlayerState.InGameAndPlaying));
        listOfPlayersIds.AddRange(SingleSceneSingleton<NetworkPlayersManager>.Instance.CreatePhotonPlayerIdListWithState(NetworkPlayerState.Reconnected));

        if (callData.ReceivedAllPlayersData(listOfPlayersIds))
        {
            callData.SetWaitIsDone();
            activeCall = null;
        }

        return callData;
    }

    /// <summary>
    /// The leaving player's payload is removed and the call re-checked, so the remaining players
    /// can complete it once the player lists no longer include that player.
    /// </summary>
    public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        RemovePlayerCallData(otherPlayer.ID);
        CheckReceivedAllPlayersData();
    }

    private void RemovePlayerCallData(int playerID)
    {
        if (activeCall != null)
        {
            activeCall.RemoveUserData(playerID);
        }
    }

    private void CheckReceivedAllPlayersData()
    {
        NetworkSyncByteDataNodeEditable callData = null;

        List<int> listOfPlayersIds = new List<int>();
        listOfPlayersIds.AddRange(SingleSceneSingleton<NetworkPlayersManager>.Instance.CreatePhotonPlayerIdListWithState(NetworkPlayerState.InGameAndPlaying));
        listOfPlayersIds.AddRange(SingleSceneSingleton<NetworkPlayersManager>.Instance.CreatePhotonPlayerIdListWithState(NetworkPlayerState.Reconnected));

        if (listOfPlayersIds == null)
        {
            activeCall = null;
            return;
        }

        if (activeCall != null)
        {
            callData = activeCall;

            if (callData.ReceivedAllPlayersData(listOfPlayersIds))
            {
                callData.SetWaitIsDone();
                activeCall = null;
            }
        }
    }

    #endregion
}
