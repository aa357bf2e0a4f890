/*
 * Two plain holders that wrap a player data array and a lobby player list, keeping the caller's
 * reference instead of copying it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SendMultiplayerPlayerDataContainer
{
    public MultiplayerCollectionData[] array;
    
    public SendMultiplayerPlayerDataContainer(MultiplayerCollectionData[] array)
    {
        this.array = array;
    }
}

public class SendLobbyPlayerDataContainer
{
    public List<LobbyMultiplayerPlayerData> collection;

    public SendLobbyPlayerDataContainer(List<LobbyMultiplayerPlayerData> collection)
    {
        this.collection = collection;
    }
}
