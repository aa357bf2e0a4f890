/*
 * Plays the configured music track through AudioController each time GalraTixManager finishes a
 * scene-group switch, subscribing in Awake and unsubscribing in OnDestroy.
 */
using UnityEngine;
using GalraTix;

public class TempAudioScript : MonoBehaviour
{
    [SerializeField]
    private string musicString;

    void Awake()
    {
        GalraTixManager.OnSwitchCompleted += OnSwitchComplete;

    }

    void OnDestroy()
    {
        GalraTixManager.OnSwitchCompleted -= OnSwitchComplete;
    }

    void OnSwitchComplete(SceneGroupTemplate fromTemplate, SceneGroupTemplate toTemplate)
    {
        AudioController.PlayMusic(musicString);
    }

}
