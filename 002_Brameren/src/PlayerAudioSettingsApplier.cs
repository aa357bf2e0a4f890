/*
 * Keeps music and sound-effect on/off flags, stores them in PlayerPrefs as 1 or 0, and applies the
 * AudioMixer snapshot matching their combination. Awake registers the singleton and loads the
 * stored flags, and the static setters save and reapply at once. MuteAllOverride silences
 * everything without touching PlayerPrefs, and clearing it reloads the saved flags.
 */
using UnityEngine;
using UnityEngine.Audio;

public class PlayerAudioSettingsApplier : SingleSceneSingleton<PlayerAudioSettingsApplier>
{
	private const string VOLUME_MUSIC_KEY = "Volume_Music_Main";
	private const string VOLUME_SFX_KEY = "Volume_SFX_Main";
	private const string PP_VOLUME_MUSIC_KEY = "volume_music";
	private const string PP_VOLUME_SFX_KEY = "volume_sfx";

	[SerializeField]
	private AudioMixerSnapshot nonMuted;
	[SerializeField]
	private AudioMixerSnapshot musicMuted;
	[SerializeField]
	private AudioMixerSnapshot SFXMuted;
	[SerializeField]
	private AudioMixerSnapshot masterMuted;

	private bool muteAllOverride = false;
	public static bool MuteAllOverride{
		get{ return Instance.muteAllOverride; }
		set{
			Instance.muteAllOverride = value;
			// Writes the fields directly, not through the properties, so the saved preferences
			// survive and clearing the override can restore them.
			if(Instance.muteAllOverride){
				Instance.musicEnabled = false;
				Instance.soundEnabled = false;
				Instance.UpdateSnapshot();
			}else{
				Resources.UnloadUnusedAssets();
				Instance.LoadAudioSettings();
			}
		}
	}

	private bool musicEnabled = false;
	public static bool MusicEnabled{
		get{ return Instance.musicEnabled; }
		set
		{
			Instance.musicEnabled = value;
			int newValue = value ? 1 : 0;
			PlayerPrefs.SetInt(PP_VOLUME_MUSIC_KEY, newValue);
			PlayerPrefs.Save();
			Instance.UpdateSnapshot();
		}
	}

	private bool soundEnabled = false;
	public static bool SoundEnabled{
		get{ return Instance.soundEnabled; }
		set
		{
			Instance.soundEnabled = value;
			int newValue = value ? 1 : 0;
			PlayerPrefs.SetInt(PP_VOLUME_SFX_KEY, newValue);
			PlayerPrefs.Save();
			Instance.UpdateSnapshot();
		}
	}

	protected override void Awake()
	{
		SetInstance(this);
		LoadAudioSettings();
	}

	private void LoadAudioSettings()
	{
		if(PlayerPrefs.HasKey(PP_VOLUME_SFX_KEY))
		{
			// Any stored value other than 1 reads as disabled.
			soundEnabled = PlayerPrefs.GetInt(PP_VOLUME_SFX_KEY) == 1;
		}
		else
		{
			// A missing key means enabled, so with no saved choice audio plays.
			soundEnabled = true;
		}

		if(PlayerPrefs.HasKey(PP_VOLUME_MUSIC_KEY))
		{
			musicEnabled = PlayerPrefs.GetInt(PP_VOLUME_MUSIC_KEY) == 1;
		}
		else
		{
			musicEnabled = true;
		}
		UpdateSnapshot();
	}

	private void UpdateSnapshot()
	{
		// The four branches cover every combination, so exactly one snapshot is applied;
		// TransitionTo(0) switches without fading.
		if(musicEnabled && soundEnabled)
		{
			nonMuted.TransitionTo(0);
		}
		else if(!musicEnabled && soundEnabled)
		{
			musicMuted.TransitionTo(0);
		}
		else if(musicEnabled && !soundEnabled)
		{
			SFXMuted.TransitionTo(0);
		}
		else if(!musicEnabled && !soundEnabled)
		{
			masterMuted.TransitionTo(0);
		}
	}
}
