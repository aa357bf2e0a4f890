// Stand-in for ClockStone's Audio Toolkit (AudioController, AudioObject), the game's audio manager: it
// plays nothing, but keeps which audio IDs play. Play and PlayMusic put an AudioObject for the ID in the
// scene (one per ID; under the given parent when there is one) and the ID plays until it is stopped
// (Stop, StopMusic, AudioObject.Stop) or its object is destroyed. The tree holds no audio catalogue,
// so every non-empty ID counts as valid.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	/// <summary>The prefab audio objects are made from; none is needed, since nothing is heard.</summary>
	public GameObject AudioObjectPrefab;

	private static readonly Dictionary<string, AudioObject> playing = new Dictionary<string, AudioObject>();
	private static AudioObject music;

	public static bool IsValidAudioID(string audioID)
	{
		return !string.IsNullOrEmpty(audioID);
	}

	public static AudioObject Play(string audioID)
	{
		return Play(audioID, null);
	}

	public static AudioObject Play(string audioID, Transform parentObj)
	{
		if (!IsValidAudioID(audioID))
		{
			Debug.LogWarning("Audio ID '" + audioID + "' not found");
			return null;
		}
		AudioObject audioObject;
		if (!playing.TryGetValue(audioID, out audioObject) || audioObject == null)
		{
			GameObject go = new GameObject("AudioObject:" + audioID);
			audioObject = go.AddComponent<AudioObject>();
			audioObject.audioID = audioID;
			playing[audioID] = audioObject;
		}
		if (parentObj != null)
		{
			audioObject.transform.SetParent(parentObj, false);
		}
		return audioObject;
	}

	/// <summary>Plays the ID as the music track, which replaces the one playing.</summary>
	public static AudioObject PlayMusic(string audioID)
	{
		return PlayMusic(audioID, 1f, 0f, 0f);
	}

	public static AudioObject PlayMusic(string audioID, float volume, float delay, float startTime)
	{
		if (music != null && music.audioID != audioID)
		{
			music.Stop();
		}
		music = Play(audioID);
		return music;
	}

	public static void StopMusic()
	{
		StopMusic(0f);
	}

	/// <summary>Stops the music track; with nothing heard, there is no fade to wait for.</summary>
	public static void StopMusic(float waitTime)
	{
		if (music != null)
		{
			music.Stop();
		}
		music = null;
	}

	public static void Stop(string audioID)
	{
		AudioObject audioObject;
		if (playing.TryGetValue(audioID, out audioObject) && audioObject != null)
		{
			audioObject.Stop();
		}
	}

	public static bool IsPlaying(string audioID)
	{
		AudioObject audioObject;
		return audioID != null && playing.TryGetValue(audioID, out audioObject) && audioObject != null;
	}

	internal static void Forget(AudioObject audioObject)
	{
		AudioObject current;
		if (audioObject.audioID != null && playing.TryGetValue(audioObject.audioID, out current) && ReferenceEquals(current, audioObject))
		{
			playing.Remove(audioObject.audioID);
		}
	}
}

/// <summary>
/// One playing audio ID; it stops when stopped or destroyed.
/// </summary>
public class AudioObject : MonoBehaviour
{
	public string audioID { get; internal set; }

	public void Stop()
	{
		AudioController.Forget(this);
		Destroy(gameObject);
	}

	private void OnDestroy()
	{
		AudioController.Forget(this);
	}
}
