/*
 * Plays an assigned clip on demand through a given audio source, with play-on-awake turned off at
 * start.
 */
using UnityEngine;

public class ClickSound : MonoBehaviour
{
	public AudioClip sound;
    public AudioSource audioSource;
	// Use this for initialization
	void Start ()
	{
		audioSource.clip = sound;
		audioSource.playOnAwake = false;
	}

	public void PlaySound()
	{
		audioSource.Play();
	}

}
