/*
 * Waits until the scene switch to waitingTemplate has completed and the HUD is ready, then starts
 * the tutorial board. It binds the players to the HUD, disables the pause button, starts the map's
 * music and ambience, and after a fixed update applies the highlights and lighting. The scene
 * check relies on the OnSwitchCompleted subscription made in Awake.
 */
using System.Collections;
using UnityEngine;
using GalraTix;

public class WaitForScenePhase_Tutorial : Phase
{
    /// <summary>
    /// Set only by OnSwitchCompleted and never reset in this class.
    /// </summary>
    private bool isSceneManagementFinished = false;
    [SerializeField]
    private SceneGroupTemplate waitingTemplate;

    private void Awake()
    {
        // Subscribing in Awake lets a switch that completes before ExecuteRoutine starts still be
        // seen.
        GalraTixManager.OnSwitchCompleted += OnSwitchCompleted;
    }

    private void OnDestroy()
    {
        // The event is declared on the manager's type, so removing the handler keeps it from
        // calling into a destroyed phase.
        GalraTixManager.OnSwitchCompleted -= OnSwitchCompleted;
    }

    private void OnSwitchCompleted(SceneGroupTemplate fromTemplate, SceneGroupTemplate toTemplate)
    {
        // Switches to any other template are ignored.
        if (toTemplate == waitingTemplate)
        {
           isSceneManagementFinished = true;
        }
    }

    protected override IEnumerator ExecuteRoutine()
    {
        // HUD stuff may wait for 2 frames for player profiles to be gathered.
        while (!isSceneManagementFinished ||
               !SingleSceneSingleton<IngameGUIManager>.Exists ||
               !SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.IsInitialized)
        {
            yield return null;
        }

        // Initialize HUD
        MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;
        SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.BindPlayers(mapData);
        SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.SetPauseButtonInteractableState(false);

        // Play audio
        string musicKey = DataManager.MapModel.GetMusicKey(Singleton<GameController>.Instance.GameModeData.map);
        // An empty key means the map has no music and nothing is logged; a key that is invalid or
        // already playing logs a warning.
        if (!string.IsNullOrEmpty(musicKey))
        {
            if (AudioController.IsValidAudioID(musicKey) && !AudioController.IsPlaying(musicKey))
            {
                AudioController.PlayMusic(musicKey, 1f, 0f, 0f);
            }
            else
            {
                Debug.LogWarning(string.Format("Music key was not a valid key: {0}", musicKey));
            }
        }
        
        string ambienceKey = DataManager.MapModel.GetAmbienceKey(Singleton<GameController>.Instance.GameModeData.map);
        // Ambience follows the same rule as the music: an empty key is skipped quietly, and an
        // invalid or already playing key logs a warning.
        if (!string.IsNullOrEmpty(ambienceKey))
        {
            if (AudioController.IsValidAudioID(ambienceKey) && !AudioController.IsPlaying(ambienceKey))
            {
                AudioController.Play(ambienceKey);
            }
            else
            {
                Debug.LogWarning(string.Format("Ambiance key was not a valid key: {0}", ambienceKey));
            }
        }

        // Wait for any overlaid lighting changes to occur.
        yield return new WaitForFixedUpdate();

        // Highlight non-resetable specials
        SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.HighlightNonResetableSpecials();
        
        //fix for weird materials, must always be last thing done here.
        MapSceneLoader.ApplyLighting();
    }
}
