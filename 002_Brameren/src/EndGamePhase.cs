using System.Collections;

using UnityEngine;

public class EndGamePhase : Phase {

    protected override IEnumerator ExecuteRoutine()
    {
        // if no save data, we're finishing the game!
        if (!SingleSceneSingleton<BoardManager>.Instance.usingSaveData) {
            MetaAnalytics.SendRoundEndEvent("winGame");
            MetaAnalytics.SendMatchEndEvent("winGame");
            // if the local player is in the top two at the end of the game, the player earns the strongbox reward ad, otherwise they earn the random reward
            int playerPosition = SingleSceneSingleton<BoardManager>.Instance.ScoreManager.GetPlayerPosition(MultiplayerPlayerManager.Instance.playingPlayerData.uid);
            // Positions are treated as 1-based, so 1 and 2 are the top two.
            if (playerPosition == 1 || playerPosition == 2) {
                MenuViewEventTypeExtensions.AttemptPushEvent(MenuViewEventType.PeddlerStrongboxRewardAd);
            } else {
                MenuViewEventTypeExtensions.AttemptPushEvent(MenuViewEventType.PeddlerRandomRewardAd);
            }
        }
        
        SettingsModel.CacheCurrentGameData();

        SingleSceneSingleton<IngameGUIManager>.Instance.ShowEndGameScreen();
        yield break;
    }

}
