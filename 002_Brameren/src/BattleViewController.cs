/*
 * Drives the main battle menu screen. Its buttons push the warrants, settings or newspaper views,
 * and Back asks to quit the game. While enabled, it listens for daily-quest updates to refresh the
 * warrant badge. It also listens for tutorial steps, so steps waiting on this screen or on a
 * strongbox reveal are advanced. ViewWillAppear runs the same tutorial checks for steps that are
 * already active when the view appears.
 */
using System;
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;
using LinqExtensions;

public class BattleViewController : TSViewController
{
	[SerializeField]
	GameObject warrantButtonSheen;

	[SerializeField]
	GameObject warrantAmountIndicator;

	[SerializeField]
	Text warrantAmountIndicatorText;

	[SerializeField]
	RectTransform autoResizeContainer;


	public void OnPressWarrants()
	{
		SingleSceneSingleton<MenuGUIManager>.Instance.PushWarrantsOnRoot ();
	}
    
	public void OnPressSettings()
	{
		SingleSceneSingleton<MenuGUIManager>.Instance.PushSettingsOnRoot ();
	}


	/// <summary>
	/// Stretches the resize container to the full width of the root canvas transform, once, before
	/// the first enable.
	/// </summary>
	void Awake()
	{
		RectTransform parentTransform = transform.root as RectTransform;
		float parentWidth = UIHelpers.GetWidth (parentTransform);
		UIHelpers.SetWidth (autoResizeContainer, parentWidth);
	}


	void OnEnable()
	{
		MetaGame.DailyQuests.OnDailyQuestsUpdated += OnDailyQuestsUpdated;
		TutorialStepMessenger.onTutorialStepStarted += OnTutorialStepStarted;
		// Refreshes at once, because quest updates fired while the view was disabled were not
		// received.
		UpdateWarrantsButtonState ();
	}

	void OnDisable()
	{
		if (MetaGame.DailyQuests != null) {
			MetaGame.DailyQuests.OnDailyQuestsUpdated -= OnDailyQuestsUpdated;
		}
		TutorialStepMessenger.onTutorialStepStarted -= OnTutorialStepStarted;
	}

	void OnDailyQuestsUpdated()
	{
		UpdateWarrantsButtonState ();
	}

	void OnTutorialStepStarted(TutorialStep step)
	{
		if (step.stepType == StepType.WaitForBattleView) {
			Singleton<TutorialStepMessenger>.Instance.NextStep ();
		} else if (step.stepType == StepType.WaitForStrongboxReveal) {
			CheckAndSkipStrongboxRevealIfNoStrongbox ();
		}
	}

	public override void ViewWillAppear(bool animated)
	{
		if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetWaitBattleScene ()) {
			Singleton<TutorialStepMessenger>.Instance.NextStep ();
		}
		CheckAndSkipStrongboxRevealIfNoStrongbox ();
	}


	void CheckAndSkipStrongboxRevealIfNoStrongbox()
	{
		// Advances past the strongbox-reveal step only when no reward screen is showing, so the
		// tutorial does not wait on a reveal that is not happening.
		if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetWaitForStrongbox () && !SingleSceneSingleton<RewardManager>.Instance.IsShowingRewards)
		{
			Singleton<TutorialStepMessenger>.Instance.NextStep ();
		}
	}

	void UpdateWarrantsButtonState()
	{
		List<BPQuest> allQuests = BPQuestManager.Instance.GetAllQuests ();
		// Counts quests whose progress changed since they were last viewed. For example, three
		// quests with two changed shows "2" and turns the badge and sheen on, while zero hides
		// both.
		int numberOfQuestNotSeen = allQuests.CountSafe((BPQuest q) => q.ViewedProgress != q.Progress);
		warrantAmountIndicatorText.SetText (numberOfQuestNotSeen.ToString());

		warrantAmountIndicator.SetActive (numberOfQuestNotSeen > 0);
		warrantButtonSheen.SetActive (numberOfQuestNotSeen > 0);
	}

	public void OnPressNewsPaper()
	{
		// When IsUniWebViewSupported returns false, the newsletter URL from settings is opened
		// through the wrapper, and nothing happens if that setting is missing. Otherwise the
		// in-game newspaper view is pushed.
		if (UniWebViewWrapper.IsUniWebViewSupported () == false) {
			string url;
			if (DataManager.SettingsModel.TryGetValue (SettingsIdentifier.NewsletterURL, out url)) {
				UniWebViewWrapper.Prepare (url);
				UniWebViewWrapper.Open ();
			}
		} else {
			SingleSceneSingleton<MenuGUIManager>.Instance.PushNewsPaperOnRoot ();
		}
	}

	public override void Back()
	{
		SingleSceneSingleton<MenuGUIManager>.Instance.RequestQuitGame ();
	}
}
