/*
 * Plays the configured sound through AudioController.Play whenever GalraTixManager completes a
 * scene-group switch; the handler is added in Awake and removed in OnDestroy.
 */
using UnityEngine;
using GalraTix;

public class TempAudioScriptSFX : MonoBehaviour
{
    [SerializeField]
    private string audioString;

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
        AudioController.Play(audioString);
    }

}
