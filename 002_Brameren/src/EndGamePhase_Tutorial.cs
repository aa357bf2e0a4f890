/*
 * Ends a tutorial match. In the second battle it first forces the wait-end-game step, then
 * advances through steps that carry match data, waiting one frame at a time while the board's
 * stopGame is set. It then caches game data, sends win events, applies the chapter's wanted reset
 * or force, and shows the end screen.
 */
using System.Collections;
using UnityEngine;

public class EndGamePhase_Tutorial : Phase
{
    protected override IEnumerator ExecuteRoutine()
    {
        if (Singleton<TutorialStepMessenger>.Instance.CurrentChapter == TutorialChaptersIdentifier.SecondBattle)
            Singleton<TutorialStepMessenger>.Instance.ForceStep(TutorialStepsIdentifier.SecondBattle_WaitEndGame);
        
        // Match-data steps are advanced immediately. A set stopGame yields a frame and checks
        // again. Any other state leaves the loop.
        while (true)
        {
            if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetMatchData())
            {
                Singleton<TutorialStepMessenger>.Instance.NextStep();
            }
            else if (SingleSceneSingleton<BoardManager>.Instance.stopGame)
            {
                yield return null;
            }
            else
                break;
        }

        SettingsModel.CacheCurrentGameData();

        MetaAnalytics.SendRoundEndEvent("winGame");
        MetaAnalytics.SendMatchEndEvent("winGame");

        bool isInTutorialGame1 = Singleton<TutorialStepMessenger>.Instance.CurrentChapter ==
                                 TutorialChaptersIdentifier.FirstBattle;
        bool isInTutorialGame2 = Singleton<TutorialStepMessenger>.Instance.CurrentChapter ==
                                 TutorialChaptersIdentifier.SecondBattle;

        if (isInTutorialGame1 || isInTutorialGame2)
        {
            if (isInTutorialGame1)
                MetaGame.Wanted.TutorialForceResetWanted();
            else
                MetaGame.Wanted.TutorialForceWanted();
        }


        SingleSceneSingleton<IngameGUIManager>.Instance.ShowEndGameScreen();
    }
}
