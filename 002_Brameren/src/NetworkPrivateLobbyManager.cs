/*
 * Runs the private lobby on the host and on its clients. The host fills a slot list with itself at
 * index 0 and empty slots after it, publishes its GameStartParams as JSON in a room property and
 * runs a sync timer whose expiry starts the game; a client holds only its own entry and reads the
 * parameters back from the room. Invites, declines and kicks rewrite host slots and raise
 * OnPlayersChanged, clients ask PrivateGameStarter.SyncLobby to refresh, and
 * SyncLobbyPlayerDataResult installs a new list. Each role calls its Initialize method before its
 * Start method, and ResetLobby clears both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Opencoding.NetworkEventSystem;
using FENRIREX;

#region Lobby Data Types

/// <summary>
/// Display form of one lobby slot: Invited maps to Invited, Connected maps to Joined with the READY
/// text, and every other connection state, including Declined, Kicked and Disconnected, shows as an
/// Empty slot whose title depends on whether the local player hosts. This constructor never yields
/// Joining.
/// </summary>
public class LobbyPlayerCellData
{
    public int cellIndex;
    public long uid;
    public string mainText;
    public string subText;
    public LobbyPlayerCellState state;

    public LobbyPlayerCellData(int cellIndex, LobbyMultiplayerPlayerData playerData)
    {
        this.cellIndex = cellIndex;
        uid = playerData.uid;

        switch (playerData.connectionState)
        {
            case LobbyMultiplayerPlayerData.State.Invited:
                mainText = playerData.nickName;
                subText = "INVITED";
                state = LobbyPlayerCellState.Invited;
                break;

            case LobbyMultiplayerPlayerData.State.Connected:
                mainText = playerData.nickName;
                // could be ready if master client or joining otherwise
                subText = "READY";
                state = LobbyPlayerCellState.Joined;
                break;

            default:
                mainText = SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.IsHost ? "INVITE A PLAYER" : "EMPTY SLOT";
                subText = "EMPTY";
                state = LobbyPlayerCellState.Empty;
                break;
        }
    }
}

#endregion

public class NetworkPrivateLobbyManager : SingleSceneSingleton<NetworkPrivateLobbyManager>
{
    /// <summary>
    /// Set only on the host; clients read the parameters from the room through
    /// GetActiveStartParams.
    /// </summary>
    private GameStartParams startParams;
    /// <summary>
    /// Null whenever no auto-start is pending; Update and GetTimeLeftForAutoStart both check for
    /// that.
    /// </summary>
    private NetworkSyncTimer lobbyTimer;

    public event Action<List<LobbyMultiplayerPlayerData>> OnPlayersChanged;

    private List<LobbyMultiplayerPlayerData> lobbyPlayerData;
    public List<LobbyMultiplayerPlayerData> LobbyPlayerData => lobbyPlayerData;

    public bool IsInLobby { get; private set; }
    public bool IsHost { get; private set; }

    public int MasterClientPhotonId { get; private set; }
    public bool IsIntentionalDisconnect { get; private set; }

    const string roomStartParamsKey = "lobby_startParamsKey";

    protected override void Awake()
    {
        SetInstance(this);
    }

    private void Start()
    {
        NetworkConnectionManager.Instance.OnDisconnectEvent += OnDisconnectEvent;
    }

    /// <summary>
    /// Exists is checked first so that unsubscribing never touches a connection manager that is
    /// already gone.
    /// </summary>
    protected override void OnDestroy()
    {
        if (NetworkConnectionManager.Exists)
        {
            NetworkConnectionManager.Instance.OnDisconnectEvent -= OnDisconnectEvent;
        }
        base.OnDestroy();
    }

    #region Lobby Setup

    public void InitializeLobbyHost(GameStartParams startParams)
    {
        IsIntentionalDisconnect = false;

        IsHost = true;

        this.startParams = startParams;
        int startingPlayers = startParams.MatchRules.players;
        // With MatchRules.players at 4, slot 0 holds the host and slots 1 to 3 start empty;
        // invites later replace slots by index.
        lobbyPlayerData = new List<LobbyMultiplayerPlayerData>(startingPlayers);

        // The host's Photon ID is still 0 here and is filled in by StartLobbyHost.
        var localPlayerData = CreateLobbyPlayerDataForLocalPlayer(0, startParams.PhotonRegion);
        localPlayerData.isCustomGameHost = true;
        lobbyPlayerData.Add(localPlayerData);

        for (int i = 1; i < startingPlayers; ++i)
        {
            lobbyPlayerData.Add(CreateEmptyLobbyPlayerData(i));
        }

        var gameModeData = GameStarterUtil.CreateGameModeData(startParams);
        GameController.Instance.CacheGameModeData(gameModeData);

        // These handlers stay registered until ResetLobby removes them.
        NetworkSendDataToOthersHandler.AddCallback(NetworkSendDataTypes.LobbyHostStart, OnLobbyHostStart);
        NetworkSendDataToOthersHandler.AddCallback(NetworkSendDataTypes.LobbyHostPlayersSync, OnLobbyHostPlayerSync);
    }

    public void StartLobbyHost()
    {
        // Set the lobby start parameters in the room properties

        IsInLobby = true;

        // The host records itself as master client, which OnPhotonPlayerDisconnected and
        // GetHostPlayerName use to find the host.
        MasterClientPhotonId = PhotonNetwork.player.ID;

        lobbyPlayerData[0].photonId = MasterClientPhotonId;

        string startParamJson = JsonUtility.ToJson(startParams);
        // Does nothing when Photon isn't connected and ready, in which case GetActiveStartParams
        // on clients returns null.
        SetRoomProperty(roomStartParamsKey, startParamJson);

        float startImmediateTime;
        DataManager.SettingsModel.TryGetValue(SettingsIdentifier.PrivateLobbyWaitTime, out startImmediateTime);
        // Host and clients build the timer name from the same room value, so each side's timer
        // carries the same name.
        lobbyTimer = new NetworkSyncTimer("LobbyTimer-" + Singleton<BPNetworkConnect>.Instance.PhotonRoom, 1f, startImmediateTime);
        lobbyTimer.StartTimer();

        // Only the host listens for declined invites; ResetLobby unsubscribes.
        MetaGame.PrivateMatch.OnPlayerInviteDeclined += OnPlayerInviteDeclined;
    }

    public void InitializeLobbyClient(int playerIndex, long photonRegion)
    {
        IsIntentionalDisconnect = false;

        IsHost = false;

        startParams = null;

        lobbyPlayerData = new List<LobbyMultiplayerPlayerData>(1);
        // A client's list starts with just its own entry, carrying its current Photon ID, until a
        // new list arrives in SyncLobbyPlayerDataResult.
        var data = CreateLobbyPlayerDataForLocalPlayer(playerIndex, photonRegion, PhotonNetwork.player.ID);
        lobbyPlayerData.Add(data);

        // Must run while in the room, because the start parameters come from a room property;
        // otherwise null is passed on.
        var gameModeData = GameStarterUtil.CreateGameModeData(GetActiveStartParams());
        GameController.Instance.CacheGameModeData(gameModeData);

        NetworkSendDataToOthersHandler.AddCallback(NetworkSendDataTypes.LobbyHostStart, OnLobbyHostStart);
        NetworkSendDataToOthersHandler.AddCallback(NetworkSendDataTypes.LobbyHostPlayersSync, OnLobbyHostPlayerSync);

        // Remembered so a later disconnect of this Photon ID is recognised as the host leaving.
        MasterClientPhotonId = PhotonNetwork.masterClient.ID;
    }

    public void StartLobbyClient()
    {
        IsInLobby = true;

        float startImmediateTime;
        DataManager.SettingsModel.TryGetValue(SettingsIdentifier.PrivateLobbyWaitTime, out startImmediateTime);
        lobbyTimer = new NetworkSyncTimer("LobbyTimer-" + Singleton<BPNetworkConnect>.Instance.PhotonRoom, 1f, startImmediateTime);
        lobbyTimer.StartTimer();
    }

    public void ResetLobby()
    {
        // Set here and cleared by the Initialize methods; OnDisconnectEvent reads it to skip the
        // popup.
        IsIntentionalDisconnect = true;

        IsInLobby = false;
        IsHost = false;

        startParams = null;

        lobbyPlayerData = null;
        // Drops every subscriber, so the UI must subscribe again for the next lobby.
        OnPlayersChanged = null;

        lobbyTimer = null;

        MetaGame.PrivateMatch.OnPlayerInviteDeclined -= OnPlayerInviteDeclined;

        NetworkSendDataToOthersHandler.RemoveCallback(NetworkSendDataTypes.LobbyHostStart, OnLobbyHostStart);
        NetworkSendDataToOthersHandler.RemoveCallback(NetworkSendDataTypes.LobbyHostPlayersSync, OnLobbyHostPlayerSync);
    }

    private void Update()
    {
        // Only the host auto-starts, and setting lobbyTimer to null afterwards makes the start
        // fire once.
        if (!IsInLobby || !IsHost) return;

        // Check if ready to auto start
        if (lobbyTimer != null && GetTimeLeftForAutoStart() <= 0f)
        {
            //auto start game
            StartGameNow();
            lobbyTimer = null;
        }
    }

    #endregion

    #region Player Data Creation

    public LobbyMultiplayerPlayerData CreateLobbyPlayerDataForLocalPlayer(int playerIndex, long photonRegion, int photonID = 0)
    {
        long uid = PlayerProfile.Instance.UID;
        // Class, rarity and gear come from the leader class selected in the meta game at the
        // moment of the call.
        var selectedClass = MetaGame.CharacterCards.LeaderClassSelected.value;
        var classRarity = MetaGame.CharacterCards.GetCurrentRarity(selectedClass);
        var gears = MetaGame.CharacterCards.GetCardData(selectedClass).gearSelection;
        string nickName = PlayerProfile.Instance.Nick.value;

        return new LobbyMultiplayerPlayerData
        {
            uid = uid,
            nickName = nickName,
            matchMakingPlayerIndex = playerIndex,
            photonRegion = photonRegion,
            photonId = photonID,
            selectedClass = selectedClass,
            selectedClassRarity = classRarity,
            selectedGears = gears,
            connectionState = LobbyMultiplayerPlayerData.State.Connected
        };
    }

    public LobbyMultiplayerPlayerData CreateLobbyPlayerDataForInvitedPlayer(int playerIndex, long uid, string nickName)
    {
        return new LobbyMultiplayerPlayerData
        {
            uid = uid,
            nickName = nickName,
            matchMakingPlayerIndex = playerIndex,
            connectionState = LobbyMultiplayerPlayerData.State.Invited
        };
    }

    public LobbyMultiplayerPlayerData CreateEmptyLobbyPlayerData(int playerIndex)
    {
        // Only the index is set; callers that need a Declined or Kicked marker overwrite
        // connectionState afterwards.
        return new LobbyMultiplayerPlayerData
        {
            matchMakingPlayerIndex = playerIndex
        };
    }

    #endregion

    #region Lobby Management

    public void InvitePlayer(int cellIndex, long uid, string name)
    {
        if (!IsHost) return;

        Debug.Log($"Inviting {uid}: {name}");

        // The slot changes only after the server reports success and only if the lobby still
        // exists, since ResetLobby may have cleared the list meanwhile. The sync message has an
        // empty payload; receivers fetch the data themselves through PrivateGameStarter.SyncLobby.
        MetaGame.PrivateMatch.InvitePlayerToCurrentMatch(cellIndex, uid, (success) =>
        {
            if (success)
            {
                if (lobbyPlayerData == null)
                    return;

                lobbyPlayerData[cellIndex] = CreateLobbyPlayerDataForInvitedPlayer(cellIndex, uid, name);

                NetworkSendDataToOthersHandler.SendDataToOtherPlayers(NetworkSendDataTypes.LobbyHostPlayersSync, string.Empty);

                OnPlayersChanged?.Invoke(lobbyPlayerData);
            }
        });
    }

    private void OnPlayerInviteDeclined(ServerGameInvite inviteData)
    {
        if (!IsInLobby || !IsHost)
        {
            // Hardening check to ensure the invite only for host
            return;
        }

        if (string.IsNullOrEmpty(inviteData.inviteUID))
        {
            return;
        }

        // long.Parse throws on a UID that isn't a number. Only the first slot with that UID is
        // emptied and marked Declined, and the sync and event go out even if no slot matched.
        long uidToRemove = long.Parse(inviteData.inviteUID);
        for (int i = 0; i < lobbyPlayerData.Count; ++i)
        {
            if (lobbyPlayerData[i].uid == uidToRemove)
            {
                lobbyPlayerData[i] = CreateEmptyLobbyPlayerData(i);
                lobbyPlayerData[i].connectionState = LobbyMultiplayerPlayerData.State.Declined;
                break;
            }
        }

        NetworkSendDataToOthersHandler.SendDataToOtherPlayers(NetworkSendDataTypes.LobbyHostPlayersSync, string.Empty);

        OnPlayersChanged?.Invoke(lobbyPlayerData);
    }

    public void KickPlayer(int cellIndex)
    {
        if (!IsHost)
            return;

        // The UID and Photon ID are read before the slot is overwritten, since both are needed
        // afterwards.
        long uid = lobbyPlayerData[cellIndex].uid;
        int photonID = lobbyPlayerData[cellIndex].photonId;

        // The cancel request's result is ignored; the slot is emptied and marked Kicked at once.
        MetaGame.PrivateMatch.CancelInvitePlayerToCurrentMatch(uid, (success) =>
        {
        });

        lobbyPlayerData[cellIndex] = CreateEmptyLobbyPlayerData(cellIndex);
        lobbyPlayerData[cellIndex].connectionState = LobbyMultiplayerPlayerData.State.Kicked;

        // Closes the Photon connection of the player whose ID matches the slot's, if such a player
        // is in the room.
        var photonPlayers = PhotonNetwork.playerList;
        for (int i = 0; i < photonPlayers.Length; ++i)
        {
            if (photonPlayers[i].ID == photonID)
            {
                PhotonNetwork.CloseConnection(photonPlayers[i]);
                break;
            }
        }

        OnPlayersChanged?.Invoke(lobbyPlayerData);
    }

    public GameStartParams GetActiveStartParams()
    {
        // Returns null when not connected or when the key is absent; otherwise each call parses a
        // new object from the stored JSON.
        if (PhotonRoom == null || !PhotonRoom.CustomProperties.ContainsKey(roomStartParamsKey))
        {
            return null;
        }

        string startParamJson = PhotonRoom.CustomProperties[roomStartParamsKey] as string;
        return JsonUtility.FromJson<GameStartParams>(startParamJson);
    }

    private void SetRoomProperty(string key, object value)
    {
        if (PhotonRoom == null)
        {
            return;
        }

        var customProps = new ExitGames.Client.Photon.Hashtable();
        customProps.Add(key, value);
        PhotonRoom.SetCustomProperties(customProps);
    }

    private Room PhotonRoom
    {
        get
        {
            // Room access goes through the connection manager's readiness check, so every caller
            // must handle a null room.
            if (!NetworkConnectionManager.IsConnectedAndReady)
                return null;
            return PhotonNetwork.room;
        }
    }

    private void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        if (!IsInLobby)
            return;

        // The host leaving makes this side call DisconnectFromMatch and leave Photon; any other
        // departure marks that player's slot Disconnected and asks PrivateGameStarter to resync.
        if (otherPlayer.ID == MasterClientPhotonId)
        {
            // master client disconnected

            NetworkConnectionManager.DisconnectFromMatch();

            SingleSceneSingleton<NetworkPlayersManager>.Instance.LeavePhoton();
        }
        else
        {
            int playerIndex = LobbyPlayerData.FindIndex(p => p.photonId == otherPlayer.ID);
            if (playerIndex != -1)
            {
                LobbyPlayerData[playerIndex].connectionState = LobbyMultiplayerPlayerData.State.Disconnected;
            }

            SingleSceneSingleton<PrivateGameStarter>.Instance.SyncLobby(null);
        }
    }

    private void OnPhotonPlayerConnected(PhotonPlayer otherPlayer)
    {
        if (!IsInLobby)
            return;

        SingleSceneSingleton<PrivateGameStarter>.Instance.SyncLobby(null);
    }

    private void OnLeftRoom()
    {
        // This check is kind of hacky, but other than this there is no reliable way to get the
        // reason why the room got left.

        if (!IsInLobby)
        {
            return;
        }

        // OnLeftRoom is now called on host and client, therefore this code is also run by the host and will disconnect from Photon server
        if (!PhotonNetwork.connected)
        {
            return;
        }

        // Reaching here means the room was left while still in the lobby and still connected to
        // Photon.
        StartCoroutine(ConfirmPhotonDisonnect());
    }

    private IEnumerator ConfirmPhotonDisonnect()
    {
        // Waits frame by frame until Photon stops disconnecting from the game server; if it then
        // heads back to the master server the client disconnects completely, and in any other
        // state nothing is done.
        while (PhotonNetwork.connectionStateDetailed == ClientState.DisconnectingFromGameserver)
        {
            yield return null;
        }

        if (PhotonNetwork.connectionStateDetailed == ClientState.ConnectingToMasterserver)
        {
            Debug.Log("PhotonNetwork.Disconnect ConfirmPhotonDisonnect");
            PhotonNetwork.Disconnect();
        }
    }

    private void OnDisconnectEvent()
    {
        if (!IsInLobby)
            return;

        // IsHost and the intentional flag are captured first because ResetLobby resets both.
        bool isHost = IsHost;

        bool isIntentionalDisconnect = IsIntentionalDisconnect;
        ResetLobby();
        if (isIntentionalDisconnect)
            return;

        // Show an appropriate popup
        var disconnectReasonTitle = isHost ? "popup_lobby_hostdisconnect_title" : "popup_lobby_disconnect_title";
        // The popup text keys differ for host and client; its button leaves the lobby and, when
        // the in-game GUI exists, caches game data and switches to the menu.
        var disconnectReason = isHost ? "popup_lobby_hostdisconnect_message" : "popup_lobby_disconnect_message";
        var toMenuButton = isHost ? "popup_lobby_hostdisconnect_tomenu_button" : "popup_lobby_disconnect_tomenu_button";
        TSPopup.PushSingleButtonMessageLocalized(BPPopupPriority.Normal, disconnectReasonTitle, disconnectReason, toMenuButton, () =>
            {
                LeaveLobby();
                if (IngameGUIManager.Exists)
                {
                    SettingsModel.CacheCurrentGameData();
                    IngameGUIManager.Instance.SwitchToMenu();
                }
            });
    }

    public void LeaveLobby()
    {
        // Invited UIDs are gathered before ResetLobby clears lobbyPlayerData, after which
        // GetInvitedPlayerUIDs would return an empty list; they go to ClearHostedMatch, whose
        // result is ignored.
        var invitedUids = GetInvitedPlayerUIDs();
        ResetLobby();

        NetworkConnectionManager.DisconnectFromMatch();

        SingleSceneSingleton<NetworkPlayersManager>.Instance.LeavePhoton();

        MetaGame.PrivateMatch.ClearHostedMatch(true, invitedUids, (success, canStartMatch) =>
        {
        });

        if (MenuGUIManager.Exists)
        {
            MenuGUIManager.Instance.LeavePrivateMatch();
        }
    }

    public List<long> GetInvitedPlayerUIDs()
    {
        var result = new List<long>();

        // An empty list, not null, when no lobby is set.
        if (LobbyPlayerData == null)
            return result;

        foreach (var player in LobbyPlayerData)
        {
            if (player.connectionState == LobbyMultiplayerPlayerData.State.Invited)
            {
                result.Add(player.uid);
            }
        }

        return result;
    }

    public void StartGame()
    {
        // The host first tells clients to start; each client's OnLobbyHostStart then calls
        // StartGame itself, so every participant runs TryStartGame.
        if (IsHost)
        {
            NetworkSendDataToOthersHandler.SendDataToOtherPlayers(NetworkSendDataTypes.LobbyHostStart, string.Empty);
        }

        MenuGUIManager.Instance.PrivateMatchShowSearching();
        PrivateGameStarter.Instance.TryStartGame((responseType) =>
        {
            Debug.Log("PrivateGameStarter trystartgame response: " + responseType);
            if (responseType == MultiplayerResponseType.Success)
            {
                var invitedUids = GetInvitedPlayerUIDs();

                // After a successful start the hosted match is cleared with the still-invited
                // UIDs; if the server says the game can't start, this side disconnects from Photon
                // and calls LeavePrivateMatch instead of loading.
                MetaGame.PrivateMatch.ClearHostedMatch(false, invitedUids, (success, canStartGame) =>
                {
                    if (!canStartGame)
                    {
                        // If the lobby is no longer valid, disconnect from Photon and back to menu
                        MenuGUIManager.Instance.PrivateMatchHideSearching();
                        Debug.Log("PhotonNetwork.Disconnect StartGame ClearHostedMatch canStartGame == false");
                        PhotonNetwork.Disconnect();
                        MenuGUIManager.Instance.LeavePrivateMatch();
                        return;
                    }

                    BPLoadProgressor.StartLoad("Game");

                    GalraTix.GalraTixManager.SwitchToTemplate(
                        GalraTixSettings.Current,
                        SingleSceneSingleton<GalraTixSettings>.Instance.Game,
                        "GUI_LoadingScreenPlayerIntro",
                        (GalraTix.SceneGroupTemplate to, Action callback) =>
                        {
                            // ResetLobby runs inside the template switch handler, just before its
                            // callback lets the switch continue.
                            ResetLobby();
                            callback();
                        });
                });
            }
            else
            {
                Debug.LogError("OnTryStartGameResponse: Failed to start, error message: " + responseType);
                // On failure the lobby stays as it was; dismissing the error only hides the
                // searching view.
                TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_genericerror_title", "popup_genericerror_message", () =>
                {
                    MenuGUIManager.Instance.PrivateMatchHideSearching();
                });
            }
        });
    }

    public void StartGameNow()
    {
        if (!IsInLobby) return;
        if (!IsHost) return;

        StartGame();
    }

    #endregion

    #region Photon Data Manager

    public LobbyMultiplayerPlayerData LocalPlayerData
    {
        get
        {
            long uid = PlayerProfile.Instance.UID;
            // Throws if no lobby list is set; returns null when the profile UID has no slot.
            for (int i = 0; i < lobbyPlayerData.Count; i++)
            {
                if (lobbyPlayerData[i].uid == uid)
                {
                    return lobbyPlayerData[i];
                }
            }
            return null;
        }
    }

    public void SyncLobbyPlayerDataResult(List<LobbyMultiplayerPlayerData> newPlayerLobbyData)
    {
        //Apply new data
        lobbyPlayerData = newPlayerLobbyData;

        // The given list becomes the lobby list itself, so later kicks and declines on this side
        // edit that same list.
        OnPlayersChanged?.Invoke(lobbyPlayerData);
    }

    private void OnLobbyHostStart(string data)
    {
        if (!IsInLobby)
        {
            return;
        }

        // The host ignores the start message; only clients react by starting.
        if (!IsHost)
        {
            StartGame();
        }
    }

    private void OnLobbyHostPlayerSync(string data)
    {
        if (!IsInLobby)
        {
            return;
        }

        // Host data sync already handled through the event, just invoke events as we're a client
        SingleSceneSingleton<PrivateGameStarter>.Instance.SyncLobby(null);
    }

    public float GetTimeLeftForAutoStart()
    {
        // Zero when no timer runs. While SyncTimeLeft is positive the full WaitingTime is reported
        // instead of a countdown; after that WaitingTimeLeft is clamped, so -1.5 gives 0.
        if (lobbyTimer == null)
        {
            return 0;
        }

        if (lobbyTimer.SyncTimeLeft > 0f)
        {
            return lobbyTimer.WaitingTime;
        }

        return Mathf.Max(0, lobbyTimer.WaitingTimeLeft);
    }

    public string GetHostPlayerName()
    {
        if (!IsInLobby)
            return null;

        // The host is found by the recorded master client Photon ID; the result is null outside a
        // lobby or when no slot carries that ID, as on a client whose list holds only its own
        // entry.
        int playerIndex = lobbyPlayerData.FindIndex(p => p.photonId == MasterClientPhotonId);
        if (playerIndex == -1)
            return null;

        return lobbyPlayerData[playerIndex].nickName;
    }

    #endregion
}
