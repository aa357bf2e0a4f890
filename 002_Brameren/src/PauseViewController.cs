/*
 * Fills a pause menu each time it appears and handles its buttons. ViewWillAppear reads the active
 * game mode, the gold pot for its ante and the local player's wanted flag and kill streak, then
 * syncs the three mute crosses with the current audio and emote flags. Each mute handler flips its
 * shared flag and redraws only its own cross. Quitting first goes through a confirmation popup.
 * Closing and the back action share one path that pops the navigation controller.
 */
using FENRIREX;

using UnityEngine;
using UnityEngine.UI;

public class PauseViewController : TSViewController
{

	[SerializeField] private Text gameModeNameText;
	[SerializeField] private Text goldPotSizeText;

	[SerializeField] private Text killCountTextWanted;
	[SerializeField] private Text killCountTextNonWanted;
	
	[SerializeField] private Button closeMenuButton;

	[SerializeField] private Button muteMusicButton;
	[SerializeField] private Button muteSoundButton;
	[SerializeField] private Button muteEmotesButton;
	[SerializeField] private GameObject muteMusicCrossBackground;
	[SerializeField] private GameObject muteSoundCrossBackground;
	[SerializeField] private GameObject muteEmotesCrossBackground;

	[SerializeField] private Button quitMatchButton;

	[SerializeField] private GameObject wantedContainer;
	[SerializeField] private GameObject notWantedContainer;

	/// <summary>
	/// Wires each button to its handler once, when the component is created.
	/// </summary>
	void Awake()
	{
		closeMenuButton.onClick.AddListener(() => OnCloseMenuButtonPressed());

		muteMusicButton.onClick.AddListener(() => OnMuteMusicButtonPressed());
		muteSoundButton.onClick.AddListener(() => OnMuteSoundButtonPressed());
		muteEmotesButton.onClick.AddListener(() => OnMuteEmotesButtonPressed());

		quitMatchButton.onClick.AddListener(() => OnQuitMatchButtonPressed());
	}

	void OnDestroy()
	{
		closeMenuButton.onClick.RemoveListener(() => OnCloseMenuButtonPressed());

		muteMusicButton.onClick.RemoveListener(() => OnMuteMusicButtonPressed());
		muteSoundButton.onClick.RemoveListener(() => OnMuteSoundButtonPressed());
		muteEmotesButton.onClick.RemoveListener(() => OnMuteEmotesButtonPressed());

		quitMatchButton.onClick.RemoveListener(() => OnQuitMatchButtonPressed());
	}

	public override void ViewWillAppear(bool animated)
	{
		// Either guard returns before anything is written, so the texts keep whatever they showed
		// last time and no pause analytics event is sent.
		if(Singleton<GameController>.Instance == null)
		{
			Debug.LogError("PauseViewController nullrefference: Error point 1");
			return;
		}
		if(!SingleSceneSingleton<MultiplayerPlayerManager>.Exists)
		{
			Debug.LogError("PauseViewController nullrefference: Error point 2");
			return;
		}

		string gameModeVisualName = Singleton<GameController>.Instance.GetActiveGameModeVisualName();
		GUIUtil.SetTextLocalization(gameModeNameText, gameModeVisualName);

		// The pot size comes from the current mode's ante, not from this player's own state.
		MatchAnteIdentifier ante = Singleton<GameController>.Instance.GameModeData.goldMatchAnte;
		int potSize = DataManager.MatchAnteModel.GetPotSize(ante);
		GUIUtil.SetTextNumber(goldPotSizeText, potSize);

		bool wanted = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.playingPlayerData.MatchResolveData.wanted;
		int killStreak = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.playingPlayerData.MatchResolveData.killStreak;

		// Exactly one of the two containers is active, so only the kill label inside the visible
		// one needs filling.
		GUIUtil.SetActive(wantedContainer, wanted);
		GUIUtil.SetActive(notWantedContainer, !wanted);

		if(wanted)
		{
			killCountTextWanted.text = killStreak.ToString();
		}
		else
		{
			// Falls back to 3 when the setting is missing or yields no numbers. Only the first
			// entry is used: with a setting that parses to [5, 7] and a streak of 2, the label
			// reads "2/5".
			int targetKillStreak = 3;
			string targetKillStreakSetting;
			if(DataManager.SettingsModel.TryGetValue(SettingsIdentifier.TargetKillStreak, out targetKillStreakSetting))
			{
				int[] settingKillStreaks = DataManager.SettingsModel.CommaSeparatedToInt(targetKillStreakSetting);
				if(settingKillStreaks != null && settingKillStreaks.Length > 0)
				{
					targetKillStreak = settingKillStreaks[0];
				}
			}
			
			killCountTextNonWanted.text = string.Format("{0}/{1}", killStreak, targetKillStreak);
		}

		// A cross is shown while its feature is off, so each cross is the inverse of its enabled
		// flag.
		muteMusicCrossBackground.SetActive(!PlayerAudioSettingsApplier.MusicEnabled);
		muteSoundCrossBackground.SetActive(!PlayerAudioSettingsApplier.SoundEnabled);
		muteEmotesCrossBackground.SetActive(!Singleton<GameController>.Instance.emotesEnabled);

		MetaAnalytics.SendRoundPauseEvent();
	}

	void OnMuteMusicButtonPressed()
	{
		// Toggles the global music flag, then redraws the cross from the new value rather than
		// from a local copy.
		PlayerAudioSettingsApplier.MusicEnabled = !PlayerAudioSettingsApplier.MusicEnabled;
		muteMusicCrossBackground.SetActive(!PlayerAudioSettingsApplier.MusicEnabled);
	}

	void OnMuteSoundButtonPressed()
	{
		PlayerAudioSettingsApplier.SoundEnabled = !PlayerAudioSettingsApplier.SoundEnabled;
		muteSoundCrossBackground.SetActive(!PlayerAudioSettingsApplier.SoundEnabled);
	}

	void OnMuteEmotesButtonPressed()
	{
		Singleton<GameController>.Instance.emotesEnabled = !Singleton<GameController>.Instance.emotesEnabled;
		muteEmotesCrossBackground.SetActive(!Singleton<GameController>.Instance.emotesEnabled);
	}

	void OnQuitMatchButtonPressed()
	{
		// Only opens a popup; leaving the match happens in the callback passed to it, so
		// cancelling leaves the match running.
		TSPopup.PushOkAndCancelButtonsMessageLocalized(BPPopupPriority.Normal,"popup_leavematch_title"
			, "popup_leavematch_message", () => OnQuitMatchConfirmed());
	}

	void OnQuitMatchConfirmed()
	{
		// Game data is cached and both end events are sent before the GUI switches to the menu.
		SettingsModel.CacheCurrentGameData();
		MetaAnalytics.SendRoundEndEvent("leftGame");
		MetaAnalytics.SendMatchEndEvent("leftGame");
		SingleSceneSingleton<IngameGUIManager>.Instance.SwitchToMenu();
	}

	public override void Back()
	{
		OnCloseMenuButtonPressed();
	}

	void OnCloseMenuButtonPressed()
	{
		// Popping is skipped while a transition runs or when there is no navigation controller, so
		// repeated presses during an animation do nothing.
		if(this.NavigationController != null && !this.NavigationController.IsInTransition)
		{
			this.NavigationController.PopNavigationController(true);
		}
	}
}
