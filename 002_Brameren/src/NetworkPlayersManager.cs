/*
 * Decides when a joined Photon room becomes a running game and keeps that phase in Photon custom
 * properties: a room property holds NetworkGameState and each player's property holds their
 * NetworkPlayerState. OnJoinedRoom starts HandleOnJoinedRoomRoutine. That routine either treats a
 * room already marked in-game as a rejoin, or marks a waiting room and starts a wait routine that
 * later writes InGame and raises OnWaitRoomDone. With UseWaitingRoom set, the wait ends when the
 * room is full and every player's state is set, or when ten seconds of server time have passed
 * since a shared start timestamp. A disconnect reported by NetworkConnectionManager sets
 * IsDisconnected, which the next join reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkPlayersManager : SingleSceneSingleton<NetworkPlayersManager>
{
    /// <summary>
    /// Compared against GetPhotonDeltaTime, which returns seconds.
    /// </summary>
    private const double waitingRoomTimeSeconds = 10;
    /// <summary>
    /// Pause after writing InGame before OnWaitRoomDone is raised, in both the wait routines and
    /// the rejoin path.
    /// </summary>
    private const float photonSyncWaitTime = 0.5f;

    private bool useWaitingRoom;

    const string waitingRoomStartTimeKey = "WaitingRoomStartTime";
    double currentWaitTime;
    /// <summary>
    /// Handle of the running wait routine. LeavePhoton and OnDisconnectEvent stop it. Each path
    /// sets it to null before raising OnWaitRoomDone, and WaitForOtherPlayersToJoinRoutine raises
    /// nothing if it is already null.
    /// </summary>
    Coroutine waitForOtherPlayerToJoinCoroutine;

    const string networkGameStateKey = "NetworkGameState";
    const string playerNetworkGameStateKey = "'PlayerNetworkGameState";

    /// <summary>
    /// Only written by GetPhotonDeltaTime, as working values.
    /// </summary>
    double serverTimeStampDouble;
    double currentServerTimeDouble;

    /// <summary>
    /// Set by OnDisconnectEvent and cleared when the player rejoins a room already marked InGame.
    /// </summary>
    bool networkPlayerDisconnected;

    /// <summary>
    /// Used by GetPhotonDeltaTime to measure across the wrap of the unsigned server clock.
    /// </summary>
    double uintMaxDouble = (double)uint.MaxValue;

    /// <summary>
    /// Raised with true when the game can start with other players (or in a one-player room), and
    /// with false when the join ended in an invalid state.
    /// </summary>
    public event Action<bool> OnWaitRoomDone;

    private enum NetworkGameState
    {
        InWaitingRoom,
        InGame
    }

    protected override void Awake()
    {
        this.SetInstance(this);

        // Starts every session from None; OnDisconnectEvent uses None to tell that the player was
        // not in a match.
        SetLocalNetworkPlayerState(NetworkPlayerState.None);

        // Uses the connection manager instance directly, while OnDestroy first checks Exists
        // before unsubscribing.
        SingleSceneSingleton<NetworkConnectionManager>.Instance.OnDisconnectEvent += OnDisconnectEvent;
    }

    protected override void OnDestroy()
    {
        if (SingleSceneSingleton<NetworkConnectionManager>.Exists)
        {
            SingleSceneSingleton<NetworkConnectionManager>.Instance.OnDisconnectEvent -= OnDisconnectEvent;
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Photon callback, invoked by name. The work runs in a coroutine so it can wait frames for the
    /// room to become available.
    /// </summary>
    private void OnJoinedRoom()
    {
        StartCoroutine(HandleOnJoinedRoomRoutine());
    }

    IEnumerator HandleOnJoinedRoomRoutine()
    {
        Debug.Log("NetworkPlayersManager::OnJoinedRoom: NetworkGameState = " + GetNetworkGameState());
        Debug.Log("NetworkPlayersManager::OnJoinedRoom: LocalNetworkPlayerState = " + GetLocalNetworkPlayerState());
        Debug.Log("NetworkPlayersManager::OnJoinedRoom: Local photon id = " + PhotonNetwork.player.ID);

        // A rejoin into a room whose stored state is not InGame: with the in-game GUI present the
        // InGame state is written back after the room appears; otherwise the player is
        // disconnected and sent back to the menu.
        if (IsDisconnected && GetNetworkGameState() != NetworkGameState.InGame)
        {
            // if you still thought you were waiting there must have been extreme lag!
            // no worries, take your ingame state back at the very next frame.
            if (SingleSceneSingleton<IngameGUIManager>.Exists)
            {
                Debug.Log("NetworkPlayersManager::OnJoinedRoom: Disconnected & Ingame, assuming network state is ingame");
                // PhotonRoom stays null until the connection reports connected and ready.
                while (PhotonRoom == null)
                {
                    yield return null;
                }

                yield return null;

                Debug.Log("NetworkPlayersManager::OnJoinedRoom: Local photon id after wait = " + PhotonNetwork.player.ID);
                SetNetworkGameState(NetworkGameState.InGame);
            }
            else
            {
                // should this ever happen? Just get back to normal state.
                Debug.LogError("NetworkPlayersManager::OnJoinedRoom: Disconnected & NOT Ingame, get out of here, back to normal state!");
                SingleSceneSingleton<MultiplayerPlayerManager>.Instance.Disconnect();
                // Generic error popup; confirming it starts loading the Menu scene.
                TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_genericerror_title", "popup_genericerror_message", () =>
                {
                    BPLoadProgressor.StartLoad("Menu");
                    GalraTix.GalraTixManager.SwitchToTemplate(GalraTixSettings.Current, SingleSceneSingleton<GalraTixSettings>.Instance.Menu);
                });
                yield break;
            }
        }

        if (GetNetworkGameState() == NetworkGameState.InGame)
        {
            NetworkPlayerState previousState = GetLocalNetworkPlayerState();
            Debug.Log("NetworkPlayersManager::OnJoinedRoom: Game Network State = ingame, previous = " + previousState);
            // Read before IsDisconnected is cleared, so the rejoin branch below still runs.
            bool wasDisconnected = IsDisconnected;
            if (IsDisconnected)
            {
                // Reconnected lasts until HandleReconnected promotes it to InGameAndPlaying.
                SetLocalNetworkPlayerState(NetworkPlayerState.Reconnected);
                IsDisconnected = false;
            }
            else
            {
                SetLocalNetworkPlayerState(NetworkPlayerState.InGameAndPlaying);
            }

            // Rejoin path: wait for the room and the sync pause, then report success without any
            // waiting-room timer.
            if (wasDisconnected)
            {
                while (PhotonRoom == null)
                {
                    yield return null;
                }

                yield return new WaitForSeconds(photonSyncWaitTime);

                waitForOtherPlayerToJoinCoroutine = null;

                if (OnWaitRoomDone != null)
                {
                    OnWaitRoomDone(true);
                }
                Debug.Log("Network state changed from waiting room to playing with number of players: " + PhotonRoom.PlayerCount);
            }
            // If we are in the game but the user hasn't just reconnected we assume it was the start of the game
            // but something failed, in which case we should stop photon and restart call the waitroom failed callback
            else if (!SingleSceneSingleton<PrivateGameStarter>.Instance.IsJoiningGame)
            {
                // Joining a room already marked InGame without a prior disconnect and without
                // PrivateGameStarter joining is treated as a failed start.
                Debug.LogError("NetworkPlayersManager::OnJoinedRoom: Entered invalid state, stop photon and raise failed callback");
                LeavePhoton();
                if (OnWaitRoomDone != null)
                {
                    OnWaitRoomDone(false);
                }
            }
        }
        else
        {
            Debug.Log("NetworkPlayersManager::OnJoinedRoom: Setting state to waiting room. UseWaitingRoom = " + UseWaitingRoom);
            // Every client that joins before the game starts writes InWaitingRoom again; the value
            // does not change while the room is waiting.
            SetNetworkGameState(NetworkGameState.InWaitingRoom);
            SetLocalNetworkPlayerState(NetworkPlayerState.InWaitingRoom);

            if (UseWaitingRoom)
            {
                // Only the first client to find the timestamp missing writes it, so all clients
                // measure the wait from the same server time.
                SetupWaitingForPlayerTimeStamp();
                waitForOtherPlayerToJoinCoroutine = StartCoroutine(WaitForOtherPlayersToJoinRoutine());
            }
            else
            {
                waitForOtherPlayerToJoinCoroutine = StartCoroutine(WaitForJoinCompleteRoutine());
            }
        }
    }

    /// <summary>
    /// Called after a rejoin; only a Reconnected state is promoted, and any other state is left as
    /// it is.
    /// </summary>
    public void HandleReconnected()
    {
        MetaAnalytics.SendReconnectEvent();

        NetworkPlayerState localPlayerState = GetLocalNetworkPlayerState();
        if (localPlayerState == NetworkPlayerState.Reconnected)
        {
            SetLocalNetworkPlayerState(NetworkPlayerState.InGameAndPlaying);
        }
    }

    /// <summary>
    /// Stops the wait routine and resets the local state to None only while connecting or
    /// connected; it does not itself disconnect.
    /// </summary>
    public void LeavePhoton()
    {
        if (waitForOtherPlayerToJoinCoroutine != null)
        {
            StopCoroutine(waitForOtherPlayerToJoinCoroutine);
        }

        if (!PhotonNetwork.connecting && !PhotonNetwork.connected)
        {
            return;
        }

        SetLocalNetworkPlayerState(NetworkPlayerState.None);
    }

    private void OnDisconnectEvent()
    {
        if (waitForOtherPlayerToJoinCoroutine != null)
        {
            StopCoroutine(waitForOtherPlayerToJoinCoroutine);
        }

        // A player still in None was not in a match, so the disconnect is not marked for a later
        // rejoin.
        if (GetLocalNetworkPlayerState() == NetworkPlayerState.None)
        {
            return;
        }

        IsDisconnected = true;
    }

    /// <summary>
    /// Forwards the Photon player ID of the player who left to MultiplayerPlayerManager.
    /// </summary>
    private void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        SingleSceneSingleton<MultiplayerPlayerManager>.Instance.OnOtherPhotonPlayerDisconnected(otherPlayer.ID);
    }

    void SetupWaitingForPlayerTimeStamp()
    {
        if (PhotonRoom == null)
        {
            return;
        }

        // An existing timestamp is kept, so later joiners do not restart the timer.
        if (PhotonRoom.CustomProperties.ContainsKey(waitingRoomStartTimeKey))
        {
            return;
        }

        SetRoomProperty(waitingRoomStartTimeKey, PhotonNetwork.ServerTimestamp);
    }

    IEnumerator WaitForOtherPlayersToJoinRoutine()
    {
        while (PhotonRoom == null)
        {
            yield return null;
        }

        // The room property becomes visible only after the server round trip, so this loop waits
        // for it.
        while (!PhotonRoom.CustomProperties.ContainsKey(waitingRoomStartTimeKey))
        {
            yield return null;
        }

        uint waitingRoomTimeStamp = 0;
        bool allPlayersConnected = false;
        float logCooldown = 0.0f;
        // latency compensation.
        // Also don't start the game until all players are ready.
        do
        {
            yield return null;

            // The timestamp is stored as a boxed int and cast through int to uint, so a negative
            // value such as -1 becomes 4294967295, matching the unsigned clock used below.
            waitingRoomTimeStamp = (uint)(int)PhotonRoom.CustomProperties[waitingRoomStartTimeKey];
            currentWaitTime = GetPhotonDeltaTime(waitingRoomTimeStamp, (uint)PhotonNetwork.ServerTimestamp);

            // A full room is not enough: each player must also have written a state other than
            // None.
            allPlayersConnected = PhotonRoom.PlayerCount == PhotonRoom.MaxPlayers;
            if (allPlayersConnected)
            {
                // make its more than there is. Sometimes peers take a little longer to set the state than others.
                foreach (PhotonPlayer player in PhotonNetwork.playerList)
                {
                    if (GetNetworkPlayerState(player) == NetworkPlayerState.None)
                    {
                        allPlayersConnected = false;
                        break;
                    }
                }
            }

            // Logging is throttled to about once every 0.1 seconds of unscaled time.
            logCooldown -= UnityEngine.Time.unscaledDeltaTime;
            if (logCooldown <= 0.0f)
            {
                Debug.Log("network" + "log. PhotonRoom.PlayerCount: " + PhotonRoom.PlayerCount + "PhotonRoom.MaxPlayers: " + PhotonRoom.MaxPlayers + "allPlayersConnected: " + allPlayersConnected + ", currentWaitTime: " + currentWaitTime + ", waitingRoomTime: " + waitingRoomTimeSeconds);
                logCooldown = 0.1f;
            }

        } while (currentWaitTime < waitingRoomTimeSeconds && !allPlayersConnected);

        // Once InGame is written, clients that join later take the in-game branch of
        // HandleOnJoinedRoomRoutine.
        SetNetworkGameState(NetworkGameState.InGame);
        SetLocalNetworkPlayerState(NetworkPlayerState.InGameAndPlaying);

        // This might be needed to sync up the network states across clients to make sure
        // there aren't any we should also check if our room is private!
        yield return new WaitForSeconds(photonSyncWaitTime);

        // safety check, routine may be still raise!
        if (waitForOtherPlayerToJoinCoroutine == null)
        {
            Debug.Log("Wait routine was still running while routine is already NULL, not raising callback to prevent possible collision.");
            yield break;
        }
        waitForOtherPlayerToJoinCoroutine = null;

        // Success needs at least one other player, except in a one-player room. For example, with
        // MaxPlayers 4, a timeout with only this player present reports false.
        bool connectedWithPlayers = PhotonRoom.PlayerCount > 1 || PhotonRoom.MaxPlayers == 1;
        if (OnWaitRoomDone != null)
        {
            OnWaitRoomDone(connectedWithPlayers);
        }
        Debug.Log("Network state changed from waiting room to playing with number of players: " + PhotonRoom.PlayerCount);
    }

    /// <summary>
    /// Without a waiting room the game starts one frame after the room appears, with no timer and
    /// no player-count check.
    /// </summary>
    IEnumerator WaitForJoinCompleteRoutine()
    {
        while (PhotonRoom == null)
        {
            yield return null;
        }

        yield return null;

        SetNetworkGameState(NetworkGameState.InGame);
        SetLocalNetworkPlayerState(NetworkPlayerState.InGameAndPlaying);

        // This might be needed to sync up the network states across clients to make sure
        // there aren't any we should also check if our room is private!
        yield return new WaitForSeconds(photonSyncWaitTime);

        waitForOtherPlayerToJoinCoroutine = null;

        if (OnWaitRoomDone != null)
        {
            OnWaitRoomDone(true);
        }
        Debug.Log("Network state changed from waiting room to playing with number of players: " + PhotonRoom.PlayerCount);
    }

    /// <summary>
    /// Seconds between two server timestamps in milliseconds, measured across the unsigned wrap.
    /// For example, a start of 1000 and a current time of 6500 give 5.5.
    /// </summary>
    double GetPhotonDeltaTime(uint serverTimeStamp, uint currentServerTime)
    {
        serverTimeStampDouble = (double)serverTimeStamp;
        currentServerTimeDouble = (double)currentServerTime;
        // When the clock has wrapped, the distance is measured through the maximum. For example, a
        // start of 4294967000 and a current time of 200 give (4294967295 − 4294967000 + 200 + 1) /
        // 1000 = 0.496.
        if (serverTimeStamp <= currentServerTime)
        {
            // milliseconds to seconds
            return (currentServerTimeDouble - serverTimeStampDouble) / 1000.0;
        }
        else
        {
            // at this point the serverTimeStamp is bigger than the current, so the currentWaitTime will overflow into a negative value.
            // this happens after about 1193 hours (about 50 days), but to be safe we check
            return (uintMaxDouble - serverTimeStampDouble + currentServerTimeDouble + 1.0) / 1000.0;
        }
    }

    void SetNetworkGameState(NetworkGameState state)
    {
        SetRoomProperty(networkGameStateKey, state);
    }

    /// <summary>
    /// Reads InWaitingRoom when there is no room or the property has not been set yet.
    /// </summary>
    NetworkGameState GetNetworkGameState()
    {
        if (PhotonRoom == null)
        {
            return NetworkGameState.InWaitingRoom;
        }

        if (!PhotonRoom.CustomProperties.ContainsKey(networkGameStateKey))
        {
            return NetworkGameState.InWaitingRoom;
        }

        return (NetworkGameState)PhotonRoom.CustomProperties[networkGameStateKey];
    }

    void SetLocalNetworkPlayerState(NetworkPlayerState state)
    {
        SetLocalPlayer(playerNetworkGameStateKey, state);
    }

    /// <summary>
    /// Returns an empty list when not connected and ready or when no players exist. While in the
    /// private lobby, every player's ID is returned regardless of state.
    /// </summary>
    public List<int> CreatePhotonPlayerIdListWithState(NetworkPlayerState state)
    {
        if (!NetworkConnectionManager.IsConnectedAndReady)
        {
            return new List<int>();
        }

        if (PhotonNetwork.playerList.Length == 0)
        {
            return new List<int>();
        }

        List<int> idsList = new List<int>();
        bool isPrivateBroadcast = SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.IsInLobby;
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            if (isPrivateBroadcast)
            {
                idsList.Add(player.ID);
                continue;
            }

            NetworkPlayerState playerState = GetNetworkPlayerState(player);
            if (playerState == state)
            {
                idsList.Add(player.ID);
            }
        }

        if (idsList.Count == 0)
        {
            return new List<int>();
        }

        return idsList;
    }

    /// <summary>
    /// Parses the published user id, which NetworkConnectionManager set from the profile UID;
    /// returns -1 when no player has this ID.
    /// </summary>
    public long GetPhotonPlayerUID(int id)
    {
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            if (player.ID == id)
            {
                return long.Parse(player.UserId);
            }
        }

        return -1L;
    }


    /// <summary>
    /// Players who have not yet written the property read as None.
    /// </summary>
    NetworkPlayerState GetNetworkPlayerState(PhotonPlayer player)
    {
        if (!player.CustomProperties.ContainsKey(playerNetworkGameStateKey))
        {
            return NetworkPlayerState.None;
        }

        return (NetworkPlayerState)player.CustomProperties[playerNetworkGameStateKey];
    }

    /// <summary>
    /// Sends a one-entry table, so only this key changes on the room; without a room nothing is
    /// sent.
    /// </summary>
    void SetRoomProperty(string key, object value)
    {
        if (PhotonRoom == null)
        {
            return;
        }

        ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
        customProperties.Add(key, value);
        PhotonRoom.SetCustomProperties(customProperties);
    }

    void SetLocalPlayer(string key, object value)
    {
        ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
        customProperties.Add(key, value);
        LocalPhotonPlayer.SetCustomProperties(customProperties);
    }

    /// <summary>
    /// Null unless NetworkConnectionManager reports connected and ready, so every room read and
    /// write here depends on that check.
    /// </summary>
    Room PhotonRoom { get { return NetworkConnectionManager.IsConnectedAndReady ? PhotonNetwork.room : null; } }
    PhotonPlayer LocalPhotonPlayer { get { return PhotonNetwork.player; } }

    public NetworkPlayerState GetLocalNetworkPlayerState()
    {
        return GetNetworkPlayerState(LocalPhotonPlayer);
    }

    public bool UseWaitingRoom 
    { 
        get { return useWaitingRoom; }
        set { useWaitingRoom = value; }
    }

    /// <summary>
    /// Reads false when no instance exists.
    /// </summary>
    public bool IsDisconnected
    {
        get 
        {
            if (!Exists)
            {
                return false;
            }
            return networkPlayerDisconnected; 
        }
        set { networkPlayerDisconnected = value; }
    }
    public bool IsReconnected
    {
        get 
        {
            if (!Exists)
            {
                return false;
            }
            return GetNetworkPlayerState(LocalPhotonPlayer) == NetworkPlayerState.Reconnected; 
        }
    }
}
