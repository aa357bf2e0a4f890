using UnityEngine;
using FENRIREX;

/// <summary>
/// Runs before default scripts so FENRIREX settings exist before other components use them.
/// </summary>
[DefaultExecutionOrder(-100)]
public class FENRIREXSettingsImplementation : FENRIREX.FENRIREXSettings
{
    protected override void Awake()
    {
        base.Awake();
        this.DebugLevel = DebugLogLevels.All;
    }

    protected override object OnPlayAudioByStringEffect(string audioName, Transform parent)
    {
        if (parent != null)
        {
            return AudioController.Play(audioName, parent);
        }
        else
        {
            return AudioController.Play(audioName);
        }
    }

    protected override void OnStopAudioByStringEffect(object audioInstanceToStop)
    {
        if (audioInstanceToStop == null)
        {
            return;
        }
        // Instances that aren't AudioObject are ignored.
        AudioObject audioObject = audioInstanceToStop as AudioObject;
        if (audioObject != null)
        {
            audioObject.Stop();
        }
    }

    protected override bool OnIsPlayingAudioStringEffect(string audioName)
    {
        return AudioController.IsPlaying(audioName);
    }

    /// <summary>
    /// Icons follow the platform the game runs on, from Resources/IconPlatformSettings.
    /// </summary>
    protected override IconPlatformSettings GetIconPlatformSettings()
    {
        return new IconPlatformSettings { targetPlatform = FENRIREXIconPlatform.GetCurrentRuntimePlatform(Application.platform) };
    }
}
