/*
 * A persistent object that plays the music key stored in settings after each scene group switch.
 * When the target group is not the menu, it then stops that music and destroys itself one second
 * later. It subscribes to the switch event in Start and unsubscribes in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using GalraTix;
using UnityEngine;

public class MainMenuMusicStarter : MonoBehaviour
{
    private string musicKey;
    // Use this for initialization
    void Start ()
    {
        GalraTixManager.OnSwitchCompleted += OnSwitchComplete;
        // Kept across scene loads so it is still alive to receive the switch-completed event.
        DontDestroyOnLoad(this.gameObject);
    }

    private void OnDestroy()
    {
        GalraTixManager.OnSwitchCompleted -= OnSwitchComplete;
    }

    private void OnSwitchComplete(SceneGroupTemplate from, SceneGroupTemplate to)
    {
        DataManager.SettingsModel.TryGetValue(SettingsIdentifier.SceneMusic, out musicKey);
        if(!string.IsNullOrEmpty(musicKey) && AudioController.IsValidAudioID(musicKey) )
        {
            AudioObject foregroundMusicInstance = AudioController.PlayMusic( musicKey );
            // The music instance is also kept across loads, so it survives the scene change.
            DontDestroyOnLoad( foregroundMusicInstance );
        }
         
        if(to != SingleSceneSingleton<GalraTixSettings>.Instance.Menu)
        {
            StartCoroutine(StopMusicDelayedRoutine());
        }
    }

    private IEnumerator StopMusicDelayedRoutine()
    {
        // musicKey holds whatever the last switch read. Stopping happens only if the audio
        // controller exists and that music is still playing.
        if ( Singleton<AudioController>.Exists && AudioController.IsPlaying( musicKey ) )
        {
            AudioController.StopMusic();
        }

        yield return CoroutineUtil.WaitForSeconds(1);
        Destroy(this.gameObject);
    }
}
