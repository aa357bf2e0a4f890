/*
 * Keeps one game snapshot and board act list per turn, indexed by turn number. Player data, game
 * mode and the playing UID are captured once, on the first store.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoardHistorySaveData
{
    public long playingUID;

    public MultiplayerCollectionData[] playerData;

    public GameModeData gameModeData;

    public List<TurnSaveData> turnSaveDatas;

    public BoardHistorySaveData()
    {
        turnSaveDatas = new List<TurnSaveData>();
    }

    /// <summary>
    /// Returns false for turns past the end of the list and for slots that were padded with null.
    /// </summary>
    public bool ContainsSaveData(int currentTurn)
    {
        if (currentTurn >= turnSaveDatas.Count)
        {
            return false;
        }

        return turnSaveDatas[currentTurn] != null;
    }

    public void StoreGameSaveData(GameSaveData gameSaveData, List<NewSaveableBoardAct> boardActSaveDatas)
    {
        if (playerData == null)
        {
            gameModeData = Singleton<GameController>.Instance.GameModeData;
            playerData = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData;
            playingUID = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.playingPlayerData.uid;
        }

        // Pads with nulls until the current turn has a slot, then drops every later entry, so
        // storing turn 3 while 0 to 5 exist leaves 0 to 3. An existing entry keeps its snapshot
        // and gets only a copied act list.
        while (gameSaveData.currentTurn >= turnSaveDatas.Count)
        {
            turnSaveDatas.Add(null);
        }
        
        int start = gameSaveData.currentTurn + 1;
        turnSaveDatas.RemoveRange(start, turnSaveDatas.Count - start);
        if (turnSaveDatas[gameSaveData.currentTurn] == null)
        {
            turnSaveDatas[gameSaveData.currentTurn] = new TurnSaveData(gameSaveData, new List<NewSaveableBoardAct>(boardActSaveDatas));
        }
        else
        {
            turnSaveDatas[gameSaveData.currentTurn].boardActSaveDatas = new List<NewSaveableBoardAct>(boardActSaveDatas);
        }
    }
}
