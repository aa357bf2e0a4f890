/*
 * Runs after each turn to ask the score manager for a round winner. With no winner, play jumps to
 * the new-turn phase. With a winner, it reports the round end, works out the local player's match
 * rewards, waits a configured delay and then shows the score screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckRoundVictoryPhase : SyncPhase
{
    [SerializeField]
    private Phase jumpToNewTurnPhase;

    protected override IEnumerator ExecuteSyncRoutine()
    {
        //If the round has not ended, go on to the next turn
        if (!SingleSceneSingleton<BoardManager>.Instance.ScoreManager.IsThereAWinner())
        {
            SingleSceneSingleton<GameSimulation>.Instance.JumpToPhase(jumpToNewTurnPhase);
        }
        else 
        {
            MetaAnalytics.SendRoundEndEvent("endOfRound");
            IScoreManager scoreManager = SingleSceneSingleton<BoardManager>.Instance.ScoreManager;

            GameModeData gameModeData = Singleton<GameController>.Instance.GameModeData;

            long localUID = SingleSceneSingleton<PlayerProfile>.Instance.UID;

            int endPosition = scoreManager.GetPlayerPosition(localUID);
            MultiplayerCollectionData localPlayerData = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.LocalPlayerData;

            // Rewards take the local player's finishing position, found by profile UID, along with
            // every player's position.
            ResultViewData resultViewData = MetaGame.MatchEarnings.CalculateMatchRewards(gameModeData, scoreManager.GetAllPositions(), endPosition, localPlayerData);
            float secondsDelay;
            // The delay, in seconds, is read from settings before the results appear.
            DataManager.SettingsModel.TryGetValue(SettingsIdentifier.EndRoundDelay, out secondsDelay);
            yield return new WaitForSeconds(secondsDelay);
            yield return SingleSceneSingleton<IngameGUIManager>.Instance.ShowScoreScreen(resultViewData);
        }
    }
}
