/*
 * Decides what follows a game victory. Online games, and games not running from save data, jump to
 * the end-of-new-round phase. An offline game replaying saved data loads its next stored turn
 * command instead. The routine then ends at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckGameVictoryPhase : SyncPhase
{
    [SerializeField]
    private Phase jumpToEndNewRound;

    protected override IEnumerator ExecuteSyncRoutine()
    {
        GameModeData gameModeData = Singleton<GameController>.Instance.GameModeData;
        bool isOnline = gameModeData.isOnline;
        if(isOnline || !SingleSceneSingleton<BoardManager>.Instance.usingSaveData)
        {
            SingleSceneSingleton<GameSimulation>.Instance.JumpToPhase(jumpToEndNewRound);
        }
        else 
        {
            BoardManager.LoadNextTurnCommand();
            Debug.Log("Game Victory!");
        }

        yield break;
    }
}
