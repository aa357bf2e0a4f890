/*
 * Queues CompleteRewardData items and plays them one at a time through a navigation controller
 * over a background panel. PrepareReward enqueues a reward, and ShowPreparedRewards starts
 * PlayAllRewardsRoutine. That routine fades the background in, pushes the view controller matching
 * each reward's view type, waits for it to be popped, and fades the background out at the end. A
 * three-state field (Idle, Showing, Hiding) keeps a single playback running and defers a new start
 * until a hide finishes. Static console command handlers build test rewards and queue or show
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Opencoding.CommandHandlerSystem;
using FENRIREX;
using UnityEngine;

public class RewardManager : SingleSceneSingleton<RewardManager>
{
	[Header("Navigation Controller")]
	[SerializeField]
	private TSNavigationController rewardNavigationController;

	[Header("Reward View Controllers")]
	[SerializeField]
	private BaseRewardViewController rankUpViewController;
	[SerializeField]
	private BaseRewardViewController strongboxRevealViewController;
	[SerializeField]
	private BaseRewardViewController gearRevealViewController;
	[SerializeField]
	private BaseRewardViewController characterRevealViewController;
	[SerializeField]
	private BaseRewardViewController promotionRevealViewController;
	[SerializeField]
	private BaseRewardViewController gameEventEndedViewController;

	[Header("Misc")]
	[SerializeField]
	private RewardBackgroundPanel rewardBackgroundPanel;

	/// <summary>
	/// This is a FIFO queue. Items added during a playback are picked up by its loop, which runs
	/// until the list is empty.
	/// </summary>
	private List<CompleteRewardData> rewardsToShow = new List<CompleteRewardData>();
	private PlayingRewardState playingRewardState;
	private Coroutine waitingForHideFinishedRoutine = null;
	
	/// <summary>
	/// Counts OverrideBackgroundState calls, +1 for true and -1 for false. It is reset to 0 before
	/// each reward.
	/// </summary>
	private int backgroundOverrideState = 0;

	public bool IsShowingRewards 
	{
		get { return playingRewardState != PlayingRewardState.Idle; }
	}
	
	/// <summary>
	/// Raised with true once the background fade-in finishes at the start of a playback, and with
	/// false just before the fade-out.
	/// </summary>
	public event Action<bool> onRewardViewOverlayStateChanged;

	protected override void Awake()
	{
		SetInstance(this);

		// Registers the static [CommandHandler] methods below; OnDestroy unregisters them.
		CommandHandlers.RegisterCommandHandlers(typeof (RewardManager));

		InitRewardViews();
	}

	private void InitRewardViews()
	{
		rankUpViewController.Initialize();
		strongboxRevealViewController.Initialize();
		promotionRevealViewController.Initialize();
	}

	protected override void OnDestroy()
	{
		CommandHandlers.UnregisterCommandHandlers(typeof (RewardManager));

		base.OnDestroy();
	}

	public void PrepareReward(CompleteRewardData reward)
	{
		// Null rewards are ignored, so the queue never holds null.
		if (reward == null)
		{
			return;
		}

		this.rewardsToShow.Add(reward);
	}

	public Coroutine ShowPreparedRewards()
	{
		// if there is no rewards to show, we just dont show anything
		return PlayAllRewards();
	}
	
	/// <summary>
	/// Returns a coroutine only when a new playback starts. An empty queue, a running playback or a
	/// pending hide all return null.
	/// </summary>
	private Coroutine PlayAllRewards()
	{
		if (rewardsToShow.Count == 0)
		{
			return null;
		}

		// While showing, nothing more is needed: the running loop drains the queue, including the
		// new rewards.
		if (playingRewardState == PlayingRewardState.Showing)
		{
			return null;
		}
		else if (playingRewardState == PlayingRewardState.Hiding)
		{
			if (waitingForHideFinishedRoutine != null)
			{
				// Stopping the previous waiter keeps at most one waiter alive, so the queue is not
				// started twice.
				StopCoroutine(waitingForHideFinishedRoutine);
			}

			waitingForHideFinishedRoutine = StartCoroutine( WaitForHideFinishedRoutine() );
			return null;
		}
		
		// The state is set before the routine starts, so any later call sees Showing and does not
		// start a second loop.
		playingRewardState = PlayingRewardState.Showing;
		return StartCoroutine(PlayAllRewardsRoutine());
	}
	
	private IEnumerator WaitForHideFinishedRoutine()
	{
		// Polls each frame until PlayAllRewardsRoutine sets Idle, then retries the start.
		while (playingRewardState == PlayingRewardState.Hiding)
		{
			yield return null;
		}

		PlayAllRewards();
	}

	private IEnumerator PlayAllRewardsRoutine()
	{
		// set input state
		if (MenuGUIManager.Exists)
		{
			// Navigation stays in transition for the whole playback. It is released only after the
			// background has faded out.
			MenuGUIManager.Instance.SetNavigationInTransition(true);
		}
		
		// send message that this view should start blurring
		StartCoroutine(rewardBackgroundPanel.Show( () =>
		{
			// notify interested parties that we are now showing rewards
			if (onRewardViewOverlayStateChanged != null)
			{
				onRewardViewOverlayStateChanged(true);
			}
		} ));
		
		// now enter the main loop for showing all the rewards in the queue
		while (rewardsToShow.Count > 0)
		{
			// Override counts apply per reward, so each new reward starts with no override.
			backgroundOverrideState = 0;
			
			// make sure the background panel is showing
	          if (!rewardBackgroundPanel.IsShowing)
	          {
		          // OverrideBackgroundState may have hidden the panel during the previous reward,
		          // so it is shown again here.
		          StartCoroutine(rewardBackgroundPanel.Show());
	          }
	          
			// first get what we should show
	          CompleteRewardData rewardToShow = rewardsToShow[0];
			// Taking the front of the list shows rewards in the order PrepareReward received them.
			rewardsToShow.RemoveAt(0);
			
			// do all just of these calculations and such
			yield return StartCoroutine(ShowRewardRoutine(rewardToShow));
		}
		
		// notify interested parties that we are no longer showing rewards
		playingRewardState = PlayingRewardState.Hiding;
		if (onRewardViewOverlayStateChanged != null) 
		{
			onRewardViewOverlayStateChanged(false);
		}
		
		// send a message to blur view to say that we are now not anymore!!
		yield return StartCoroutine(rewardBackgroundPanel.Hide());
		
		// set input state
		if (MenuGUIManager.Exists)
		{
			MenuGUIManager.Instance.SetNavigationInTransition(false);
		}
		
		// A new playback can only start directly from here on. Calls made during the fade-out were
		// deferred through WaitForHideFinishedRoutine.
		playingRewardState = PlayingRewardState.Idle;
	}
	
	public void OverrideBackgroundState(bool state)
	{
		if (state)
		{
			backgroundOverrideState++;
		}
		else
		{
			backgroundOverrideState--;
		}
		
		// For example, two true calls and one false call leave 1, so the panel stays shown. At 0
		// the panel follows the playback state: hidden when Idle, shown otherwise.
		if (backgroundOverrideState > 0)
		{
			StartCoroutine(rewardBackgroundPanel.Show());
		}
		else if (backgroundOverrideState < 0)
		{
			StartCoroutine(rewardBackgroundPanel.Hide());
		}
		else
		{
			switch (playingRewardState)
			{
				case (PlayingRewardState.Idle):
		          		StartCoroutine(rewardBackgroundPanel.Hide());
					break;
				default:
					StartCoroutine(rewardBackgroundPanel.Show());
					break;
			}
		}
	}

	private IEnumerator ShowRewardRoutine(CompleteRewardData rewardToShow)
	{
		BaseRewardViewController activeVC = null;
		// Maps the view type to an analytics screen name and a controller. None, WarChest and
		// unknown types get no controller, so nothing is pushed, though WarChest still sets its
		// screen name.
		switch (rewardToShow.rewardViewType)
		{
			case RewardViewType.None:
				break;
			case RewardViewType.RankUp:
				MetaAnalytics.SetUIScreen("rankupReveal");
				activeVC = rankUpViewController;
				break;
			case RewardViewType.GearPurchase:
				MetaAnalytics.SetUIScreen("gearReveal");
				activeVC = gearRevealViewController;
				break;
			case RewardViewType.Strongbox:
				MetaAnalytics.SetUIScreen("strongboxReveal");
				activeVC = strongboxRevealViewController;
				break;
			case RewardViewType.WarChest:
				MetaAnalytics.SetUIScreen("warchestReveal");
				break;
			case RewardViewType.CharacterReveal:
				MetaAnalytics.SetUIScreen("characterReveal");
				activeVC = characterRevealViewController;
				break;
			case RewardViewType.ClassPromotion:
				MetaAnalytics.SetUIScreen("promoteReveal");
				activeVC = promotionRevealViewController;
				break;
			case RewardViewType.GameEventEnded:
				MetaAnalytics.SetUIScreen("gameEventEndedReveal");
				activeVC = gameEventEndedViewController;
				break;
			default:
				break;
		}
		
		// if we have a view controller that we are suppose to show for this reward type, do so
		if (activeVC != null)
		{
			activeVC.SetRewardData(rewardToShow);
			// Waits for the push, then for the controller to leave the top (for example,
			// RankUpViewController popping itself on Continue), then for the transition to end.
			// The next reward therefore starts on a settled stack.
			yield return rewardNavigationController.PushViewController(activeVC, true);

			while (rewardNavigationController.LocalTopViewController == activeVC) // wait till this view controller has been replaced
			{
				yield return null;
			}
			
			while (rewardNavigationController.IsInTransition)
			{
				yield return null;
			}
		}
		
		// send event that reward has been shown (when it has ended all animations and the view has been completely removed)
		if (rewardToShow.rewardViewType == RewardViewType.CharacterReveal)
		{
			// A tutorial step advances only after the view is fully gone, and only if the tutorial
			// is currently waiting for that kind of reward: a character reveal, strongbox or
			// promotion.
			if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetWaitForCharacterReveal())
			{
				Singleton<TutorialStepMessenger>.Instance.NextStep();
			}
		}
		else if (rewardToShow.rewardViewType == RewardViewType.Strongbox)
		{
			if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetWaitForStrongbox())
			{
				Singleton<TutorialStepMessenger>.Instance.NextStep();
			}
		}
		else if (rewardToShow.rewardViewType == RewardViewType.ClassPromotion)
		{
			if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetWaitForPromote())
			{
				Singleton<TutorialStepMessenger>.Instance.NextStep();
			}
		}
	}

	#region Commands

	[CommandHandler(Name="RewardPrepareFakeGear")]
	private static void CheatPrepareFakeGear(GearIdentifier gearIdentifier)
	{
		// Each command below builds a test reward and queues it, skipping null results. Nothing is
		// shown until RewardShowPrepared runs.
		CompleteRewardData fakeReward = CompleteRewardData.CreateGearReward(gearIdentifier);
		if (fakeReward != null) 
		{
			RewardManager.Instance.PrepareReward(fakeReward);
		}
	}

	[CommandHandler(Name="RewardPrepareFakeRankUp")]
	private static void CheatPrepareFakeRankUp()
	{
		// Builds the rank-up reward for the player's current level value.
		CompleteRewardData fakeReward = DataManager.UserLevelModel.GetRewardForRankUp(SingleSceneSingleton<PlayerProfile>.Instance.Level.value);
		if (fakeReward != null) 
		{
			RewardManager.Instance.PrepareReward(fakeReward);
		}
	}

	[CommandHandler(Name="RewardPrepareFakeStrongbox")]
	private static void CheatPrepareFakeStrongbox()
	{
		string fakeRewardJsonData = CreateFakeStrongboxReward();
		
		// Passes the JSON from CreateFakeStrongboxReward to CreateRewardFromStrongbox for a Wooden
		// strongbox.
		CompleteRewardData fakeReward = CompleteRewardData.CreateRewardFromStrongbox(StrongboxIdentifier.Wooden, 1f, fakeRewardJsonData);
		
		if (fakeReward != null) 
		{
			RewardManager.Instance.PrepareReward(fakeReward);
		}
	}
	
	[CommandHandler(Name="RewardPrepareFakePokerbox")]
	private static void CheatPrepareFakePokerbox()
	{
		string fakeRewardJsonData = string.Empty;
		
		CompleteRewardData fakeReward = CompleteRewardData.CreateFreePokerCardsReward(PokerboxIdentifier.Free, fakeRewardJsonData);
		
		if (fakeReward != null) 
		{
			RewardManager.Instance.PrepareReward(fakeReward);
		}
	}
	
	/// <summary>
	/// Builds server-style JSON with one card reward whose fuse results form a chain. Each entry's
	/// toRarity is the next entry's fromRarity, and its toRarityCardsAfter equals the next entry's
	/// fromRarityCardsBefore (60, 20, 4). Each fromRarity count drops to 0.
	/// </summary>
	private static string CreateFakeStrongboxReward()
	{
		ServerCompleteRewards complete = new ServerCompleteRewards();
		
		List<ServerCompleteRewards.ServerReward> serverRewards = new List<ServerCompleteRewards.ServerReward>();
		ServerCompleteRewards.ServerReward reward = new ServerCompleteRewards.ServerReward();
		reward.identifier = 1;
		reward.rarity = "COMMON";
		reward.amount = 100;
		reward.cardsOfRarityBefore = 100;
		reward.cardsOfRarityAfter = 200;
		
		SingleClassCardRewardData.FuseResultsRaw results = new SingleClassCardRewardData.FuseResultsRaw();
		SingleClassCardRewardData.FuseResultsRaw.FuseEntryRaw[] dataRaw = new SingleClassCardRewardData.FuseResultsRaw.FuseEntryRaw[]
		{
			new SingleClassCardRewardData.FuseResultsRaw.FuseEntryRaw
			{
				classIdentifier = 1,
				fromRarity = 1,
				toRarity = 2,
				fromRarityCardsBefore = 100,
				fromRarityCardsAfter = 0,
				toRarityCardsBefore = 10,
				toRarityCardsAfter = 60
			},
			new SingleClassCardRewardData.FuseResultsRaw.FuseEntryRaw
			{
				classIdentifier = 1,
				fromRarity = 2,
				toRarity = 3,
				fromRarityCardsBefore = 60,
				fromRarityCardsAfter = 0,
				toRarityCardsBefore = 5,
				toRarityCardsAfter = 20
			},
			new SingleClassCardRewardData.FuseResultsRaw.FuseEntryRaw
			{
				classIdentifier = 1,
				fromRarity = 3,
				toRarity = 4,
				fromRarityCardsBefore = 20,
				fromRarityCardsAfter = 0,
				toRarityCardsBefore = 0,
				toRarityCardsAfter = 4
			},
			new SingleClassCardRewardData.FuseResultsRaw.FuseEntryRaw
			{
				classIdentifier = 1,
				fromRarity = 4,
				toRarity = 5,
				fromRarityCardsBefore = 4,
				fromRarityCardsAfter = 0,
				toRarityCardsBefore = 100,
				toRarityCardsAfter = 101
			}
		};
		results.data = dataRaw;
		// The fuse results are serialized on their own and stored as a JSON string inside the
		// reward. The whole result is then serialized again.
		string rawResultsJson = JsonUtility.ToJson(results);
		
		reward.fuseResultsJson = rawResultsJson;
		serverRewards.Add(reward);
		complete.ServerRewards = serverRewards;
		string fakeRewardJsonData = JsonUtility.ToJson(complete);
		return fakeRewardJsonData;
	}

	[CommandHandler(Name="RewardPrepareFakeCharReveal")]
	private static void CheatPrepareFakeCharReveal(PlayerClassIdentifier identifier = PlayerClassIdentifier.Bandit)
	{
		CompleteRewardData fakeReward = CompleteRewardData.CreateCharacterReward(identifier);
		if (fakeReward != null) 
		{
			RewardManager.Instance.PrepareReward(fakeReward);
		}
	}
	
	[CommandHandler(Name="RewardPrepareFakePromote")]
	private static void CheatPrepareFakePromote(PlayerClassIdentifier classIdentifier = PlayerClassIdentifier.Bandit, CardRarityIdentifier fromRarity = CardRarityIdentifier.Common)
	{
		CompleteRewardData fakeReward = CompleteRewardData.CreatePromotionReward(classIdentifier, fromRarity);
		if (fakeReward != null) 
		{
			RewardManager.Instance.PrepareReward(fakeReward);
		}
	}
	
	[CommandHandler(Name="RewardPrepareFakeEventEnded")]
	private static void CheatPrepareFakeEventEnded(GameEventIdentifier eventIdentifier)
	{
		CompleteRewardData fakeReward = CompleteRewardData.CreateGameEventEndedReward(eventIdentifier, -1);
		if (fakeReward != null) 
		{
			RewardManager.Instance.PrepareReward(fakeReward);
		}
	}

	[CommandHandler(Name="RewardShowPrepared")]
	private static void CheatShowPreparedRewards()
	{
		RewardManager.Instance.ShowPreparedRewards();
	}
	
	[CommandHandler(Name="RewardShowPreparedDelayed")]
	private static void CheatShowPreparedRewards(float delay)
	{
		// A delay of exactly 0 shows the rewards at once. Any other value waits that many unscaled
		// seconds through DelayedReveal, run on the manager instance.
		if (delay == 0.0f)
		{
			CheatShowPreparedRewards();
		}
		else
		{
			Instance.StartCoroutine( DelayedReveal(delay) );
		}
	}

	private static IEnumerator DelayedReveal(float delay)
	{
		yield return new WaitForSecondsRealtime(delay);
		CheatShowPreparedRewards();
	}
	
	#endregion

	private enum PlayingRewardState
	{
		Idle,
		Showing,
		Hiding
	}
	
	[Serializable]
	private class RewardBackgroundPanel
	{
		/// <summary>
		/// Both the fade-in and the fade-out wait this long after starting their effects.
		/// </summary>
		private const float fadeDuration = 0.2f;
		
		[SerializeField]
		private GameObject gameObject;
		
		[SerializeField]
		private TSEffectsGroup[] inEffects;
		
		[SerializeField]
		private TSEffectsGroup[] outEffects;
		
		public bool IsShowing { get; private set; }
		
		public IEnumerator Show(Action onFinished = null)
		{
			// IsShowing turns true at the start, before the fade ends, so the main loop does not
			// start a second Show.
			IsShowing = true;
			
			gameObject.SetActive(true);
			// The in effects start one frame after the panel is activated.
			yield return null;
			
			for (int i = 0; i < inEffects.Length; i++)
			{
				inEffects[i].Play();
			}
			
			yield return CoroutineUtil.WaitForSecondsRealtime(fadeDuration);
			
			// onFinished runs after the fade wait. PlayAllRewardsRoutine uses it to raise the
			// overlay event.
			if (onFinished != null) onFinished();
		}
		
		public IEnumerator Hide(Action onFinished = null)
		{
			// Hiding a panel that is not showing does nothing and skips onFinished.
			if (!IsShowing)
			{
				yield break;
			}
			
			for (int i = 0; i < outEffects.Length; i++)
			{
				outEffects[i].Play(true);
			}
			
			yield return CoroutineUtil.WaitForSecondsRealtime(fadeDuration);
			
			gameObject.SetActive(false);
			// The panel is deactivated and marked hidden only after the fade, so IsShowing stays
			// true for the whole fade-out.
			IsShowing = false;
			
			if (onFinished != null) onFinished();
		}
	}
}
