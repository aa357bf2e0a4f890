/*
 * Runs once after the splash screen to choose the first scene group. It shows the GDPR popup until
 * the terms are accepted, waits for the meta game and the player profile to be ready, and waits
 * for blocking popups to close. It then loads tutorial save data and, in that callback, switches
 * templates based on the current tutorial chapter.
 */
using System.Collections;
using System.Collections.Generic;
using GalraTix;
using UnityEngine;

public class PostSplashScreenScript : MonoBehaviour
{
    [SerializeField]
    private GDPRPopup gdprPopup;
    [SerializeField]
    private SceneGroupTemplate templateToUnload;
    [SerializeField]
    private SceneGroupTemplate defaultTemplateToLoad;

    private IEnumerator Start() 
    {
        if (!Brameren.GDPRHelper.TermsAccepted)
        {
            gdprPopup.Show();
            while(!Brameren.GDPRHelper.TermsAccepted)
            {
                yield return null;
            }

            gdprPopup.Hide();
        }

        //We wait for the rest of the app to load before chosing what to do
        while (!MetaGame.Exists || !MetaGame.Instance.IsReady)
        {
            // Exists is checked before Instance in the loop condition, so a singleton that does
            // not exist yet is never dereferenced.
            yield return null;
        }

        while (!PlayerProfile.Exists || !PlayerProfile.Instance.IsReady)
        {
            yield return null;
        }

        while (MetaGame.Instance.BlockingPopupCount > 0)
        {
            // Blocking popups are polled every tenth of a second rather than every frame.
            yield return CoroutineUtil.WaitForSecondsRealtime(0.1f);
        }

        //Then we start loading scenes
        TutorialStepMessenger.Instance.LoadFromSaveData(
            () =>
            {
                StartCoroutine(SwitchToTemplateRoutine());
            }
        );   
    }

    private IEnumerator SwitchToTemplateRoutine()
    {
        // Waits for any template switch already in progress to finish before starting another.
        while(SceneGroupLoader.ActiveToTemplate != null)
        {
            yield return null;
        }

        TutorialChaptersIdentifier currentChapter = TutorialStepMessenger.Instance.CurrentChapter;
        var sceneTemplateName = DataManager.TutorialChaptersModel.GetSceneTemplateString(currentChapter);

        switch (sceneTemplateName)
        {
            case "TUTORIAL_GAME_SCENE":
            {
                TownTiersIdentifier tierSelected = SingleSceneSingleton<PlayerProfile>.Instance.TownTierSelected.value;

                GameStartParams parameters = new GameStartParams(tierSelected, false);
                // Keeps the device screen from sleeping during the tutorial game.
                Screen.sleepTimeout = SleepTimeout.NeverSleep;

                GameStarter.TryStartGame(parameters, (response) =>
                {
                    GalraTixManager.SwitchToTemplate(GalraTixSettings.Current, GalraTixSettings.Instance.Tutorial);
                });
            }
            break;
            default:
            {
                // With no default template assigned, nothing is loaded.
                if (defaultTemplateToLoad != null)
                {
                    GalraTixManager.SwitchToTemplate(templateToUnload, defaultTemplateToLoad);
                }
                break;
            }
        }
    }

}
