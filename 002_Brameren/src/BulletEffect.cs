/*
 * Plays the named sound each time the object is enabled and stops that playback when the object is
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BulletEffect : MonoBehaviour
{
    public string audioClipName = "SfxSharedShotMiss00";

    public float waitTime;

    private AudioObject audioObject;

    public void OnEnable()
    {
        audioObject = AudioController.Play(audioClipName);
    }

    public void OnDisable()
    {
        if (audioObject != null)
        {
            audioObject.Stop();
        }
    }
}
