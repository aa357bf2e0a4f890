/*
 * Turns GameStartParams into GameModeData and keeps multiplayer player data in step with the
 * Photon room. SyncGetAllPlayerData exchanges each client's own entry over a network sync call and
 * rebuilds playersData with the local player first and the others sorted by uid.
 * SyncPhotonIdWithUID walks that array, matches entries to Photon players by uid and logs any
 * human entry left unmatched, once at once and once after five seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using Opencoding.NetworkEventSystem;

public static class GameStarterUtil
{
    /// <summary>
    /// Branch order sets precedence: tier, then event, then the custom flag, then plain rules. With
    /// no multiplayerData, the first two branches pass the default map. The last two need a
    /// non-empty mapFilters array or the indexing throws.
    /// </summary>
    public static GameModeData CreateGameModeData(GameStartParams gameStartParams, MultiplayerData multiplayerData = null)
    {
        GameModeData gameModeData;
        if (gameStartParams.TownTiersIdentifier != TownTiersIdentifier.None)
        {
            gameModeData = GameModeData.CreateDataFromParams(gameStartParams.TownTiersIdentifier, gameStartParams.MatchRules,
                (multiplayerData != null ? multiplayerData.mapIdentifier : default(MapIdentifier)));
        }
        else if (gameStartParams.GameEventIdentifier != GameEventIdentifier.None)
        {
            gameModeData = GameModeData.CreateDataFromParams(gameStartParams.GameEventIdentifier, gameStartParams.GameEventMultiplierIndex, gameStartParams.MatchRules,
                (multiplayerData != null ? multiplayerData.mapIdentifier : default(MapIdentifier)));
        }
        else if (gameStartParams.IsCustomMatch)
        {
            MapIdentifier id = gameStartParams.MatchRules.mapFilters[0];
            gameModeData = GameModeData.CreateDataFromParams(gameStartParams.MatchRules, id, gameStartParams.IsCustomMatch);
        }
        else
        {
            MapIdentifier id = gameStartParams.MatchRules.mapFilters[0];
            gameModeData = GameModeData.CreateDataFromParams(gameStartParams.MatchRules, id);
        }

        // Set after every branch, so these two values always come from the params and override
        // whatever the factory produced.
        gameModeData.isOnline = gameStartParams.IsOnline;
        gameModeData.photonRegion = gameStartParams.PhotonRegion;

        return gameModeData;
    }

    /// <summary>
    /// Pairs entries by comparing uid.ToString() with the Photon UserId. An entry with no matching
    /// Photon player keeps its previous photonId.
    /// </summary>
    public static void SyncPhotonIdWithUID(MultiplayerData multiplayerData)
    {
        foreach (PhotonPlayer photonPlayer in PhotonNetwork.playerList)
        {
            for (var i = 0; i < multiplayerData.playersData.Length; i++)
            {
                MultiplayerCollectionData multiplayerCollectionData = multiplayerData.playersData[i];

                if (multiplayerCollectionData.uid.ToString() == photonPlayer.UserId)
                {
                    multiplayerCollectionData.photonId = photonPlayer.ID;
                }
            }
        }
        
        LogCheckPhotonIdsSynced(multiplayerData);
    }

    private static void LogCheckPhotonIdsSynced(MultiplayerData multiplayerData)
    {
        bool aiFail = false;
        Debug.Log("LogCheckPhotonIdsSynced PhotonNetwork.playerList count = " + PhotonNetwork.playerList.Length);

        for (int i = 0; i < multiplayerData.playersData.Length; i++)
        {
            MultiplayerCollectionData multiplayerCollectionData = multiplayerData.playersData[i];
            // A photonId of 0 counts as unsynced, but AI-controlled entries are exempt because
            // they have no Photon player.
            if (!multiplayerCollectionData.aiControlled && multiplayerCollectionData.photonId == 0)
            {
                Debug.LogError("LogCheckPhotonIdsSynced FAILED TO SYNC USER " + multiplayerCollectionData.uid + ", PHOTONID == 0");
                aiFail = true;
            }
        }

        if (aiFail)
        {
            LogPhotonPlayerList(string.Empty);
            // The list is logged twice, five seconds apart, on a GameController coroutine, since
            // this static class cannot start coroutines itself.
            Singleton<GameController>.Instance.StartCoroutine(DelayedLogPlayerList());
        }
    }
    
    static System.Collections.IEnumerator DelayedLogPlayerList()
    {
        yield return new WaitForSeconds(5f);
        LogPhotonPlayerList(" (DELAYED)");
    }

    /// <summary>
    /// The text ends with a trailing ", " before the closing bracket, and extraLog is appended
    /// after it.
    /// </summary>
    public static void LogPhotonPlayerList(string extraLog)
    {
        string log = "PhotonNetwork.playerList: [ ";

        foreach (PhotonPlayer photonPlayer in PhotonNetwork.playerList)
        {
            log += "{ phid: " + photonPlayer.ID + ", uid: " + photonPlayer.UserId + " }, ";
        }

        log += " ]";

        log += extraLog;

        Debug.Log(log);
    }

    /// <summary>
    /// Returns the coroutine so callers can yield on it. playersData is replaced only when the
    /// routine finishes.
    /// </summary>
    public static Coroutine SyncGetAllPlayerData(MonoBehaviour mono, MultiplayerData multiplayerData)
    {
        return mono.StartCoroutine(SyncGetAllPlayerDataRoutine(multiplayerData));
    }

    private static System.Collections.IEnumerator SyncGetAllPlayerDataRoutine(MultiplayerData multiplayerData)
    {
        int callId = Singleton<GameController>.Instance.CreateCallId(NetworkSyncCallType.PrivateMMPlayerIdentification, 0);
        // Assumes index 0 already holds the local player. Only that entry is serialised and sent.
        MultiplayerCollectionData localPlayerData = multiplayerData.playersData[0];
        byte[] bytes = ByteArrayWriter.ConvertToByteArray_Safe(localPlayerData);
        NetworkSyncByteDataNode node = NetworkAllSyncCallBytesHandler.SendSyncCall(callId, bytes);
        // Resumes once the node has collected a byte payload from the participating players.
        yield return node.WaitUntilDone;
        
        var otherPlayersData = new List<MultiplayerCollectionData>();
        foreach (var kvp in node.playersData)
        {
            MultiplayerCollectionData obj = (MultiplayerCollectionData)ByteArrayWriter.ConvertToObject(kvp.Value);
            // The local player's own payload also comes back in node.playersData, so it is dropped
            // by uid.
            if (localPlayerData.uid == obj.uid) { continue; }

            otherPlayersData.Add(obj);
        }

        // Sorting by uid makes the order of remote players independent of the order the payloads
        // arrived in.
        otherPlayersData.Sort((a, b) => a.uid.CompareTo(b.uid));

        // Example: local uid 7 with received uids 7, 9, 3 gives others [3, 9], so the array has
        // length 3 and holds [7, 3, 9].
        multiplayerData.playersData = new MultiplayerCollectionData[1 + otherPlayersData.Count];
        multiplayerData.playersData[0] = localPlayerData;
        for (var i = 0; i < otherPlayersData.Count; i++)
        {
            multiplayerData.playersData[i + 1] = otherPlayersData[i];
        }
    }
}
