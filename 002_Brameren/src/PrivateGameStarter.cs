using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Opencoding.NetworkEventSystem;
using UnityEngine;

/// <summary>
/// Starts private matches. The host books a match on the server and opens a Photon room named
/// after it; an invited player accepts the invite and joins that room. Every player shows its own
/// lobby slot to the others through its Photon player properties, and the host publishes the whole
/// slot list through the room properties. Starting the match, every lobby player sends its own
/// player data, the host's bots and random seed are taken by all, and the match is started on the
/// server.
/// </summary>
public class PrivateGameStarter : SingleSceneSingleton<PrivateGameStarter>
{
    private const string lobbyPlayerKey = "lobby_player";
    private const string lobbyPlayersKey = "lobby_players";

    /// <summary>
    /// True from JoinGame until the joining player is in the lobby or has failed.
    /// </summary>
    public bool IsJoiningGame { get; private set; }

    /// <summary>
    /// The callback of the host, join or start that is still running; null when none is.
    /// </summary>
    private Action<MultiplayerResponseType> pendingCallback;

    protected override void Awake()
    {
        // A second instance destroys itself so the first stays the one in use.
        if (Exists)
        {
            Destroy(gameObject);
            return;
        }

        SetInstance(this);
    }

    public void HostGame(GameStartParams startParams, Action<MultiplayerResponseType> callback)
    {
        pendingCallback = callback;

        MetaGame.PrivateMatch.HostMatch((success, matchId) =>
        {
            if (!success)
            {
                Finish(matchId == "cancelled" ? MultiplayerResponseType.Cancelled : MultiplayerResponseType.HostMatchError);
                return;
            }

            NetworkPrivateLobbyManager.Instance.InitializeLobbyHost(startParams);
            ConnectToLobby(matchId, startParams.MatchRules.players, startParams.PhotonRegion, true, () =>
            {
                NetworkPrivateLobbyManager.Instance.StartLobbyHost();
            });
        });
    }

    public void JoinGame(ServerGameInvite inviteData, Action<MultiplayerResponseType> callback)
    {
        pendingCallback = callback;
        IsJoiningGame = true;

        MetaGame.PrivateMatch.AcceptInviteToMatch(long.Parse(inviteData.hostUID), (success) =>
        {
            if (!success)
            {
                Finish(MultiplayerResponseType.JoinMatchError);
                return;
            }

            ConnectToLobby(inviteData.matchId, 0, inviteData.photonRegion, false, () =>
            {
                NetworkPrivateLobbyManager.Instance.InitializeLobbyClient(inviteData.playerIndex, inviteData.photonRegion);
                NetworkPrivateLobbyManager.Instance.StartLobbyClient();
            });
        });
    }

    /// <summary>
    /// Joins (or, for the host, creates) the lobby's Photon room; on success the lobby is set up and
    /// synced before the pending callback gets Success.
    /// </summary>
    private void ConnectToLobby(string photonRoom, int playerCount, long photonRegion, bool isHost, Action onConnected)
    {
        Singleton<BPNetworkConnect>.Instance.SetConnectionSettings(new BPNetworkConnect.NetworkConnectionSettings()
        {
            photonRoom = photonRoom,
            playerCount = (byte)playerCount,
            photonRegion = photonRegion,
            allowCreateRoom = isHost,
            useWaitingRoom = false,
        });

        Singleton<BPNetworkConnect>.Instance.StartPhoton((responseType) =>
        {
            if (responseType != MultiplayerResponseType.Success)
            {
                if (isHost)
                {
                    NetworkPrivateLobbyManager.Instance.ResetLobby();
                }
                Finish(responseType);
                return;
            }

            onConnected();
            SyncLobby(null);
            Finish(MultiplayerResponseType.Success);
        });
    }

    /// <summary>
    /// Publishes the local player's slot; the host then takes every player's slot into its list and
    /// publishes the list, and a guest takes the list the host published.
    /// </summary>
    public void SyncLobby(Action onSynced)
    {
        NetworkPrivateLobbyManager lobby = SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance;
        if (lobby.LobbyPlayerData == null || PhotonNetwork.room == null)
        {
            return;
        }

        // Only changed values are published, so the property callbacks below come to rest.
        LobbyMultiplayerPlayerData localPlayerData = lobby.LocalPlayerData;
        string localPlayerJson = localPlayerData != null ? JsonUtility.ToJson(localPlayerData) : null;
        if (localPlayerJson != null && localPlayerJson != PhotonNetwork.player.CustomProperties[lobbyPlayerKey] as string)
        {
            var playerProperties = new ExitGames.Client.Photon.Hashtable();
            playerProperties.Add(lobbyPlayerKey, localPlayerJson);
            PhotonNetwork.player.SetCustomProperties(playerProperties);
        }

        if (lobby.IsHost)
        {
            List<LobbyMultiplayerPlayerData> players = new List<LobbyMultiplayerPlayerData>(lobby.LobbyPlayerData);
            foreach (PhotonPlayer photonPlayer in PhotonNetwork.playerList)
            {
                if (photonPlayer.ID == PhotonNetwork.player.ID || !photonPlayer.CustomProperties.ContainsKey(lobbyPlayerKey))
                {
                    continue;
                }

                LobbyMultiplayerPlayerData playerData = JsonUtility.FromJson<LobbyMultiplayerPlayerData>(photonPlayer.CustomProperties[lobbyPlayerKey] as string);
                if (playerData.matchMakingPlayerIndex >= 0 && playerData.matchMakingPlayerIndex < players.Count)
                {
                    playerData.photonId = photonPlayer.ID;
                    players[playerData.matchMakingPlayerIndex] = playerData;
                }
            }

            string playersJson = JsonUtility.ToJson(new SendLobbyPlayerDataContainer(players));
            if (playersJson != PhotonNetwork.room.CustomProperties[lobbyPlayersKey] as string)
            {
                var roomProperties = new ExitGames.Client.Photon.Hashtable();
                roomProperties.Add(lobbyPlayersKey, playersJson);
                PhotonNetwork.room.SetCustomProperties(roomProperties);
            }

            lobby.SyncLobbyPlayerDataResult(players);
        }
        else if (PhotonNetwork.room.CustomProperties.ContainsKey(lobbyPlayersKey))
        {
            SendLobbyPlayerDataContainer container = JsonUtility.FromJson<SendLobbyPlayerDataContainer>(PhotonNetwork.room.CustomProperties[lobbyPlayersKey] as string);
            lobby.SyncLobbyPlayerDataResult(container.collection);
        }

        onSynced?.Invoke();
    }

    /// <summary>
    /// Starts the lobby's match for the local player; the host and every guest run this.
    /// </summary>
    public void TryStartGame(Action<MultiplayerResponseType> callback)
    {
        pendingCallback = callback;
        StartCoroutine(TryStartGameRoutine());
    }

    private IEnumerator TryStartGameRoutine()
    {
        NetworkPrivateLobbyManager lobby = SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance;
        GameStartParams startParams = lobby.GetActiveStartParams();

        MultiplayerData multiplayerData = PrivateMatchMaking.CreatePrivateMultiplayerData(startParams, lobby.LocalPlayerData);
        multiplayerData.photonRoom = Singleton<BPNetworkConnect>.Instance.PhotonRoom;

        yield return GameStarterUtil.SyncGetAllPlayerData(this, multiplayerData);

        // Free slots are filled with the host's bots, so every player plays against the same ones.
        List<MultiplayerCollectionData> bots = new List<MultiplayerCollectionData>();
        if (lobby.IsHost)
        {
            for (int index = 0; index < startParams.MatchRules.players; index++)
            {
                if (multiplayerData.playersData.Any(i => i.matchMakingIndex == index))
                {
                    continue;
                }

                MultiplayerCollectionData bot = PrivateMatchMaking.CreateAIMultiplayerPlayerData(index + 1);
                bot.matchMakingIndex = index;
                bots.Add(bot);
            }
        }
        NetworkSyncByteDataNode botNode = NetworkAllSyncCallBytesHandler.SendSyncCall(
            Singleton<GameController>.Instance.CreateCallId(NetworkSyncCallType.PrivateMatchBotFillSync, 0),
            ByteArrayWriter.ConvertToByteArray_Safe(new SendMultiplayerPlayerDataContainer(bots.ToArray())));
        yield return botNode.WaitUntilDone;

        NetworkSyncByteDataNode seedNode = NetworkAllSyncCallBytesHandler.SendSyncCall(
            Singleton<GameController>.Instance.CreateCallId(NetworkSyncCallType.PrivateMatchRandomSeedSync, 0),
            BitConverter.GetBytes(multiplayerData.randomSeed));
        yield return seedNode.WaitUntilDone;

        int hostId = lobby.IsHost ? botNode.LocalPlayerID : lobby.MasterClientPhotonId;
        if (!botNode.playersData.TryGetValue(hostId, out byte[] botBytes) || !seedNode.playersData.TryGetValue(hostId, out byte[] seedBytes))
        {
            Finish(MultiplayerResponseType.PhotonPlayerDisconnectDuringJoin);
            yield break;
        }

        var hostBots = (SendMultiplayerPlayerDataContainer)ByteArrayWriter.ConvertToObject(botBytes);
        // Every player orders the players the same way, by lobby slot.
        multiplayerData.playersData = multiplayerData.playersData.Concat(hostBots.array).OrderBy(i => i.matchMakingIndex).ToArray();
        multiplayerData.randomSeed = BitConverter.ToInt32(seedBytes, 0);

        GameModeData gameModeData = GameStarterUtil.CreateGameModeData(startParams, multiplayerData);
        Singleton<GameController>.Instance.CacheGameModeData(gameModeData);

        BPRandom.Create(multiplayerData.randomSeed);

        MultiplayerData startResult = null;
        OnlineMatchMaking.Instance.StartMatch(gameModeData, (result) => { startResult = result; });
        while (startResult == null)
        {
            yield return null;
        }
        multiplayerData.responseType = startResult.responseType;

        MultiplayerPlayerManager.Instance.SetMultiplayerData(multiplayerData);
        MetaAnalytics.SendMatchStartEvent(multiplayerData.responseType);
        Finish(multiplayerData.responseType);
    }

    /// <summary>
    /// A lost connection ends whatever host, join or start is still running.
    /// </summary>
    public void OnLocalPlayerDisconnected()
    {
        if (pendingCallback == null)
        {
            return;
        }

        StopAllCoroutines();
        Finish(MultiplayerResponseType.NoInternet);
    }

    private void Finish(MultiplayerResponseType responseType)
    {
        IsJoiningGame = false;

        Action<MultiplayerResponseType> callback = pendingCallback;
        pendingCallback = null;
        callback?.Invoke(responseType);
    }

    private void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        if (SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.IsInLobby && SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.IsHost)
        {
            SyncLobby(null);
        }
    }

    private void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
        if (SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.IsInLobby && !SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.IsHost && propertiesThatChanged.ContainsKey(lobbyPlayersKey))
        {
            SyncLobby(null);
        }
    }
}
