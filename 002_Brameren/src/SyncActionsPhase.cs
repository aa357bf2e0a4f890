using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Opencoding.NetworkEventSystem;

/// <summary>
/// Exchanges every player's actions, merges them in key order, adds disconnect acts for silent
/// players and stores the result as the board's acts.
/// </summary>
public class SyncActionsPhase : SyncPhase
{
	public SyncActionsPhase()
	{
	}

	protected override IEnumerator ExecuteSyncRoutine()
	{
		// Kept for the analytics call, because saveableBoardActs is replaced by the merged list
		// below.
		List<NewSaveableBoardAct> localPlayerboardActs = SingleSceneSingleton<BoardManager>.Instance.saveableBoardActs;

		var data						 = new SyncActionsData();
		data.boardActs					 = new List<NewSaveableBoardAct>(SingleSceneSingleton<BoardManager>.Instance.saveableBoardActs);
		byte[] byteData					 = ByteArrayWriter.ConvertToByteArray_Safe(data);
		int callId         				 = Singleton<GameController>.Instance.CreateCallId(NetworkSyncCallType.Actions);
		NetworkSyncByteDataNode node     = NetworkAllSyncCallBytesHandler.SendSyncCall(callId, byteData);

		// Starts at float.MaxValue, so without a turn timer the loop waits only for the node to
		// finish.
		float turnTimeLeft 				 = float.MaxValue;

		while(turnTimeLeft > 0)
		{
			if(node.WaitIsDone == true)
				break;

			if(SingleSceneSingleton<BoardManager>.Instance.turnTimer != null)
				turnTimeLeft = SingleSceneSingleton<BoardManager>.Instance.turnTimer.turnTimeLeft.value;

			yield return null;
		}
		// The timeout runs only after the turn time is used up or all data has arrived.
		node.StartTimeoutTimer();

        yield return node.WaitUntilDone;

        // Stays -1 when offline or when only one real player is in the game.
        float syncTimeLeft = -1;
        if(Singleton<GameController>.Instance.GameModeData.isOnline)
	    {
		    SingleSceneSingleton<MultiplayerPlayerManager>.Instance.LogNode("SyncActionsPhase", node);
		    SingleSceneSingleton<BoardManager>.Instance.turnTimer.Stop();
	  		if(SingleSceneSingleton<MultiplayerPlayerManager>.Instance.MultiplayerData.GetRealPlayerCount() != 1)
	  		{
				syncTimeLeft 				 = node.GetTimeoutTimerTimeLeft();
				Debug.Log("Node is done with timout timer time left = " + syncTimeLeft + "(-1 or 0 basically means time wasn't used)");
			}
	    }

		List<NewSaveableBoardAct> allActionsSaveData = new List<NewSaveableBoardAct>();
		List<KeyValuePair<int, byte[]>> keyValues = new List<KeyValuePair<int, byte[]>>();
	    foreach (var player in node.playersData)
		{
		    keyValues.Add(player);
		}
	    // Sorting by key gives every client the same merge order, whatever the dictionary order.
	    keyValues.Sort(delegate(KeyValuePair<int, byte[]> x, KeyValuePair<int, byte[]> y) { return x.Key.CompareTo(y.Key); });

	    foreach (var player in keyValues)
	    {
			var actions                  = ByteArrayWriter.ConvertToObject(player.Value) as SyncActionsData;
			allActionsSaveData.AddRange(actions.boardActs);
	    }

	    //validate action data,
	    //check for establised player not having submitted any actions (disconnect/reconnect)
	    if(Singleton<GameController>.Instance.GameModeData.isOnline)
	    {
			MultiplayerCollectionData[] playersData = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData;
			for(int i = 0; i < playersData.Length; ++i)
			{
				MultiplayerCollectionData playerData    = playersData[i];
				bool containsKey                        = node.playersData.ContainsKey(playerData.photonId);

				//Found player with key and believe player is ai controlled
				//Recieving data from a player assumes, for the moment, that this player is online
				//i.e. that the client or server that is talking is "in touch" with photon cluster, server
				//on the golf side and that it has local players who are not ai controlled
				//the UID is checked as we need a valid uid to find the player object.
				if(containsKey && playerData.aiControlled && playerData.uid > 0)
				{
				    // Data from a player marked AI means that player is back, so a reconnect act
				    // is queued for it.
				    Debug.Log("SyncActionsPhase Found player that is aiControlled, but also submitted an action. If a player submits an action we know that he is connected so \"reconnect\". uid: " + playerData.uid);
					PlayerObject playerObj = SingleSceneSingleton<BoardManager>.Instance.MapData.GetPlayerObject_UID(playerData.uid) as PlayerObject;
	                if (playerObj != null)
					{
						SingleSceneSingleton<BoardManager>.Instance.reconnectActs.Add(new SaveableReconnectAct(playerObj as PlayerObject, playerData.photonId));
					}
				}
				else if(containsKey)
				{
					//skip, this was reconnect
					continue;
				}
				else if(playerData.aiControlled)
				{
					//disconnect, was already disconnected before sync call, skip
					continue;
				}
				else
				{
					//error - actified players should always submit an action in online games
				    //remove pending actions by player, they will be invalid
				    for(int j = 0; j < allActionsSaveData.Count; ++j)
				    {
				        BoardObject checkObject = SingleSceneSingleton<BoardManager>.Instance.MapData.GetBoardObject(allActionsSaveData[j].uniqueIndex) as BoardObject;
				        if (checkObject is PlayerObject)
				        {
				            PlayerObject player = checkObject as PlayerObject;
				            if (player.playerData.uid == playerData.uid)
				            {
				                // Stepping j back keeps the next element from being skipped after
				                // the removal.
				                allActionsSaveData.RemoveAt(j--);
				            }
				        }
				    }

					string playerDataString = "(uid: " + playerData.uid + ", photonId: " + playerData.photonId + ")";
					MultiplayerCollectionData playerDataLocal = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.playingPlayerData;
					string localPlayerDataString = "(uid: " + playerDataLocal.uid + ", photonIdP: " + playerDataLocal.photonId + ", photonIdN: " + PhotonNetwork.player.ID  + ")";
					Debug.Log("SyncActionsPhase Did NOT get data from player: " + playerDataString + ", local: " + localPlayerDataString);
					Debug.Log("SyncActionsPhase local actions = " + byteData);

				    PlayerObject playerObj = SingleSceneSingleton<BoardManager>.Instance.MapData.GetPlayerObject_UID(playerData.uid) as PlayerObject;
				    if (playerObj != null)
					{
						// The disconnect act goes after that player's removed actions, so the
						// player is treated as disconnected this turn.
						allActionsSaveData.Add(new SaveableDisconnectAct(playerObj));
					}
				}
			}
	    }

        //if the boardstate was just loaded, the act data within this node is identical to SingleSceneSingleton<BoardManager>.Instance.saveableBoardActs
        //so we don't want to duplicate that
	    if(SingleSceneSingleton<BoardManager>.Instance.usingSaveData == false)
	    {            
	        // Reconnect acts are placed ahead of all submitted actions.
	        allActionsSaveData.InsertRange(0, SingleSceneSingleton<BoardManager>.Instance.reconnectActs);
	        SingleSceneSingleton<BoardManager>.Instance.saveableBoardActs = allActionsSaveData;
	    }
	    // Cleared on the save-data path too, so they never carry into the next turn.
	    SingleSceneSingleton<BoardManager>.Instance.reconnectActs.Clear();

		SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.HideTurnTimer();

		// Analytics use the local player's own acts and start tile, and only for a live round.
		if(SingleSceneSingleton<BoardManager>.Instance.usingSaveData == false)
		{
			long localUID = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.playingPlayerData.uid;
			PlayerObject playerObj = SingleSceneSingleton<BoardManager>.Instance.MapData.GetPlayerObject_UID(localUID) as PlayerObject;
			if(playerObj != null && playerObj.currentPosition != null)
			{
				Tile positionTile = playerObj.currentPosition.GetValue();
				if(positionTile != null)
				{
					string startTilePosition = positionTile.TileLocationToString();
					MetaAnalytics.SendTurnActionEvent(startTilePosition, localPlayerboardActs, syncTimeLeft);
				}
			}
		}
	}

	protected override void ResetSimulation()
	{
        if (SingleSceneSingleton<IngameGUIManager>.Exists)
        {
            SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.HideTurnTimer();
        }
	}
}
