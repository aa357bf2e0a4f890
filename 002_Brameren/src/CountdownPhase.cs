/*
 * Shows the pre-match countdown and the wanted-bounty effects, then holds the phase loop until the
 * countdown ends. The whole phase is skipped when the board is resumed from save data or when no
 * countdown display exists in the scene.
 */
using System.Collections;

using UnityEngine;

public class CountdownPhase : Phase {

    protected override IEnumerator ExecuteRoutine()
    {
        var mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;
        if (SingleSceneSingleton<CountdownShower>.Exists && !SingleSceneSingleton<BoardManager>.Instance.usingSaveData)
        {
            int duration;
            // If the setting is missing, TryGetValue leaves duration at 0, and that value is
            // passed to the timer as is.
            DataManager.SettingsModel.TryGetValue(SettingsIdentifier.COUNTDOWN_DURATION, out duration);
            SingleSceneSingleton<CountdownShower>.Instance.ShowCountdownTimer(duration);
        
            foreach(PlayerObject playerObject in mapData.playerObjects)
            {
                if(playerObject.playerData.MatchResolveData.wanted == false)
                    continue;
        
                int reward = playerObject.playerData.MatchResolveData.wantedBounty;
                var anim = EffectsEvent.ShowWantedBounty(playerObject, reward, reward, false);
                anim.RunAnimation();
            }
            
            // Polling once per frame keeps GameSimulation from advancing to the next phase while
            // the timer runs.
            while (SingleSceneSingleton<CountdownShower>.Instance.isCountingDown) {
                yield return null;
            }
        }
    }
}
