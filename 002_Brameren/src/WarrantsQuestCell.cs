/*
 * Drives one daily-quest cell in the warrants view, switching between an empty cell with a renew
 * countdown and a quest card with title, progress bar, reward and replace button. A BPQuest's
 * ViewedProgress is the shared state: -1 marks a quest the player has not seen yet, which shows as
 * empty. Otherwise it is the progress value already animated to the player, compared against
 * Progress to decide what to animate. SetData must come before SetUIToInitialState or any Play
 * method, since they read the stored quest. The coroutines animate a new quest in, fill the bar,
 * pay out a completed reward, or swap in a replacement quest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;
using ParseExtensions;

public class WarrantsQuestCell : MonoBehaviour
{
	[Header("General")]
	[SerializeField] private GameObject emptyContainer = null;
	[SerializeField] private GameObject questContainer = null;
	[SerializeField] private TSEffectsGroup inEffect = null;
	[SerializeField] private TSEffectsGroup inSheenEffect = null;
	[SerializeField] private TSEffectsGroup outEffect = null;

	[Header("Empty")]
	[SerializeField] private Text renewCountdownText;

	[Header("Quest")]
	[SerializeField] private ParticleToTargetEmitter goldParticlePrefab;
	[SerializeField] private ParticleToTargetEmitter starsParticlePrefab;
	[SerializeField] private ParticleToTargetEmitter spursParticlePrefab;
	[SerializeField] private Transform rewardParticleLocation;
	[SerializeField] private GameObject tooltipGameObject = null;
	[SerializeField] private RectTransform tooltipLocation = null;
	[SerializeField] private Text titleText = null;
	[SerializeField] private Text descriptionText = null;
	[SerializeField] private Text progressText = null;
	[SerializeField] private Image progressbarFiller = null;
	[SerializeField] private Image progressbarFillerPreview = null;
	[SerializeField] private List<TSEffectsGroup> progressCompleteEffects = new List<TSEffectsGroup>();
	[SerializeField] private Image rewardImage = null;
	[SerializeField] private Text rewardText = null;
	[SerializeField] private Image replaceImage = null;
	[SerializeField] private Sprite replaceAvailableSprite = null;
	[SerializeField] private Sprite replaceUnavailableSprite = null;

	public BPQuest data = null;

	private WarrantsViewController owner = null;

	public void SetOwner(WarrantsViewController owner)
	{
		this.owner = owner;
	}

	public void SetData(BPQuest quest)
	{
		this.data = quest;

		if (data != null)
		{
			tooltipGameObject.SetActive(data.ShouldShowTooltip());
		}
	}

	public void SetUIToInitialState()
	{
		// Set all progress effects off
		inSheenEffect.gameObject.SetActive(false);
		inSheenEffect.ResetToStart();
		foreach (var progressCompleteEffect in progressCompleteEffects)
		{
			progressCompleteEffect.ResetToStart();
		}

		// A null quest or one with ViewedProgress of -1 shows the empty container, so a new quest
		// stays hidden until PlayUIAnimateNewQuest or a replacement sets ViewedProgress to 0.
		bool showEmptyCell = data == null || data.ViewedProgress == -1f;
		GUIUtil.SetActive(this.emptyContainer, showEmptyCell);
		GUIUtil.SetActive(this.questContainer, !showEmptyCell);
		
		if (showEmptyCell)
		{
			RefreshEmptyUI();
		}
		else
		{
			RefreshQuestUI();
		}
	}

	private void RefreshEmptyUI()
	{
		float seconds = BPQuestManager.Instance.GetSecondsUntilRenew();
		string text = TimeToStringUtil.SecondsToStringDynamic(seconds, true);
		GUIUtil.SetText(renewCountdownText, text);
	}

	private void RefreshQuestUI()
	{
		GUIUtil.SetTextLocalization(titleText, data.Title);
		GUIUtil.SetTextLocalization(descriptionText, data.Description);
		// The main filler shows the progress already seen, while the preview filler shows the real
		// progress behind it. For example, ViewedProgress 2 and Progress 4 of 5 fill 0.4 and 0.8.
		SetProgressBarToValue(data.ViewedProgress, data.Target);
		GUIUtil.SetImageFillAmount(progressbarFillerPreview, data.Progress / data.Target);

		Sprite rewardSprite = null;
		int rewardCount = 0;
		switch (data.RewardCategory)
		{
			case "GOLD":
				rewardSprite = CurrencyIcons.GetOutlineSprite(BPCurrencyType.Gold, CurrencyIcon.Size.x80);
				// A RewardValue that does not parse leaves rewardCount at 0, and the label below
				// is then left blank.
				data.RewardValue.TryParseInt(out rewardCount);
				break;
			case "STARS":
				rewardSprite = CurrencyIcons.GetOutlineSprite(BPCurrencyType.Stars, CurrencyIcon.Size.x80);
				data.RewardValue.TryParseInt(out rewardCount);
				break;
			case "SPURS":
				rewardSprite = CurrencyIcons.GetOutlineSprite(BPCurrencyType.Spurs, CurrencyIcon.Size.x80);
				data.RewardValue.TryParseInt(out rewardCount);
				break;
		}

		GUIUtil.SetImageSprite(rewardImage, rewardSprite);

		if (rewardCount > 0)
		{
			GUIUtil.SetTextNumber(rewardText, rewardCount);
		}
		else
		{
			GUIUtil.SetText(rewardText, string.Empty);
		}

		RefreshQuestReplaceUI();
	}

	/// <summary>
	/// The label rounds progress but prints target as it is. For example, progress 2.6 of 5 gives
	/// "3/5" with fill 0.52.
	/// </summary>
	private void SetProgressBarToValue(float progress, float target)
	{
		float fillValue = progress / target;

		int progressInt = (int)Mathf.RoundToInt(progress);
		string progressText = string.Format("{0}/{1}", progressInt, target);
		GUIUtil.SetText(this.progressText, progressText);
		GUIUtil.SetImageFillAmount(progressbarFiller, fillValue);
	}

	public Coroutine PlayUIAnimateNewQuest()
	{
		// Only an unseen quest (ViewedProgress -1) gets the new-quest animation; all others return
		// null.
		if (this.data == null || this.data.ViewedProgress != -1f)
		{
			return null;
		}

		return StartCoroutine(PlayAnimateNewQuestRoutine());
	}

	private IEnumerator PlayAnimateNewQuestRoutine()
	{
		PlayUIAnimateOut();

		yield return CoroutineUtil.WaitForSecondsRealtime(0.5f);

		// Setting ViewedProgress to 0 before SetUIToInitialState makes the cell show the quest
		// container instead of the empty one.
		this.data.ViewedProgress = 0;

		MetaAnalytics.SendNewQuestReceived(data.Identifier);

		SetUIToInitialState();
		inEffect.Play();

		if (inSheenEffect != null)
		{
			yield return CoroutineUtil.WaitForSecondsRealtime(0.3f);

			inSheenEffect.ResetToStart();
			inSheenEffect.gameObject.SetActive(true);
			inSheenEffect.Play();
		}
	}

	public Coroutine PlayUIAnimateProgress()
	{
		if (this.data == null)
		{
			return null;
		}

		// If everything is already viewed but the quest is complete, the routine still runs, so
		// the reward is paid even when the bar has nothing left to animate.
		if (data.ViewedProgress == data.Progress && data.Progress < data.Target)
		{
			// No progress has been made that hasn't been reported to the player.
			return null;
		}

		return StartCoroutine(PlayProgressRoutine());
	}

	private IEnumerator PlayProgressRoutine()
	{
		// Animate the progress bar getting filled
		yield return StartCoroutine(PlayProgressBarRoutine());
		// Set only after the bar animation finishes.
		data.ViewedProgress = data.Progress;
		// ViewedProgress now matches Progress, so the same progress is not animated again on
		// the next call.
		if (data.Progress < data.Target)
		{
			// Quest is not completed, no reward should be redeemed
			yield break;
		}

		// Reward redemption routine
		int clueCount = BPQuestManager.Instance.GetCompletedClueCount();
		MetaAnalytics.SendQuestCompleted(data.Identifier, clueCount );
		GUIUtil.SetTextLocalization(this.progressText, "common_completed");
		foreach (var progressCompleteEffect in progressCompleteEffects)
		{
			progressCompleteEffect.Play();
		}

		var product = new AnalyticsProduct();
		// RewardValue is parsed with long.Parse here, whereas RefreshQuestUI uses TryParseInt for
		// the label.
		long rewardValue = long.Parse(data.RewardValue);

		switch (data.RewardCategory)
		{
			case "GOLD":
				product.AddVirtualCurrency(BPCurrencyType.Gold, rewardValue);
				var goldParticleTarget = MenuGUIManager.Instance.PlayerStatsViewController.GetGoldParticleTarget();
				PlayParticles(goldParticlePrefab, goldParticleTarget);
				break;
			case "STARS":
				product.AddVirtualCurrency(BPCurrencyType.Stars, rewardValue);
				var starsParticleTarget = MenuGUIManager.Instance.PlayerStatsViewController.GetStarsParticleTarget();
				PlayParticles(starsParticlePrefab, starsParticleTarget);
				break;
			case "SPURS":
				product.AddVirtualCurrency(BPCurrencyType.Spurs, rewardValue);
				var spursParticleTarget = MenuGUIManager.Instance.PlayerStatsViewController.GetSpursParticleTarget();
				PlayParticles(spursParticlePrefab, spursParticleTarget);
				break;
			default:
				break;
		}

		MetaAnalytics.SendPurchaseEvent(true , "dailyquests", null, product);
		MetaAnalytics.SendQuestRewardReceived(product);

		yield return CoroutineUtil.WaitForSecondsRealtime(0.7f);

		PlayUIAnimateOut();

		yield return CoroutineUtil.WaitForSecondsRealtime(0.5f);

		// Clearing data after the out animation turns the cell into the empty cell with the renew
		// countdown.
		this.data = null;
		SetUIToInitialState();
		this.inEffect.Play();
	}

	private IEnumerator PlayProgressBarRoutine()
	{
		// The bar first jumps to the viewed value so the animation starts from what the player saw
		// last.
		float viewedFromProgress = data.ViewedProgress;
		float viewedToProgress = data.Progress;
		// Set the UI to the original state (to adjust the point of reference of the sequence)
		SetProgressBarToValue(viewedFromProgress, data.Target);

		if (viewedFromProgress == viewedToProgress)
		{
			// there's no progress to show to the player.
			yield break;
		}

		yield return CoroutineUtil.WaitForSecondsRealtime(0.25f);

		float normalizedFromValue = data.NormalizedViewedProgress;
		float normalizedToValue = data.NormalizedProgress;
		// The preview filler jumps to the final value at once, and the main filler catches up to
		// it.
		GUIUtil.SetImageFillAmount(progressbarFillerPreview, normalizedToValue);

		// Play the progress bar animation.
		const float duration = 1.2f;
		float startTime = Time.unscaledTime;
		float endTime = startTime + duration;

		// Progress is interpolated over 1.2 seconds of unscaled time. For example, from 1 to 3 at
		// 0.6 seconds shows 2. The last frame can stop short, which is why the final value is set
		// after the loop.
		while (Time.unscaledTime < endTime)
		{
			float animationProgress = (Time.unscaledTime - startTime) / duration;
			float curViewedQuestProgress = Mathf.Lerp(viewedFromProgress, viewedToProgress, animationProgress);
			SetProgressBarToValue(curViewedQuestProgress, data.Target);
			yield return null;
		}
		// For safety, finally set the value you're supposed to be at.
		SetProgressBarToValue(viewedToProgress, data.Target);
	}

	private void PlayParticles(ParticleToTargetEmitter particlePrefab, ParticleToTarget toTarget)
	{
		Transform fromTransform = rewardParticleLocation;

		UIParticleMoveToPlayer particleHelper = UIParticleMoveToPlayer.Get(gameObject.scene);

		// When the particles arrive, the target is notified and the player stats view refreshes
		// its values, if the menu manager still exists.
		particleHelper.PlayParticleFromTo(particlePrefab, fromTransform, toTarget.transform, () =>
		{
			if (toTarget != null)
			{
				toTarget.OnParticleReachedTarget();
			}

			if (MenuGUIManager.Exists)
			{
				MenuGUIManager.Instance.PlayerStatsViewController.UpdateValues(false);
			}
		});
	}

	public void PlayUIAnimateOut()
	{
		outEffect.Play();
	}

	public Coroutine PlayUIReplaceWithNewQuest(BPQuest newQuestData)
	{
		return StartCoroutine(PlayReplaceWithNewQuestRoutine(newQuestData));
	}

	private IEnumerator PlayReplaceWithNewQuestRoutine(BPQuest newQuestData)
	{
		// The new quest is stored before the out animation, but the UI keeps showing the old quest
		// until SetUIToInitialState runs.
		SetData(newQuestData);

		yield return CoroutineUtil.WaitForSecondsRealtime(0.2f);

		PlayUIAnimateOut();

		yield return CoroutineUtil.WaitForSecondsRealtime(0.5f);

		// An unseen replacement is marked as viewed at 0 so it appears as a quest and not as the
		// empty cell.
		if (newQuestData.ViewedProgress == -1f)
		{
			newQuestData.ViewedProgress = 0;
		}

		SetUIToInitialState();
		inEffect.Play();

		if (inSheenEffect != null)
		{
			yield return CoroutineUtil.WaitForSecondsRealtime(0.3f);

			inSheenEffect.ResetToStart();
			inSheenEffect.gameObject.SetActive(true);
			inSheenEffect.Play();
		}
	}

	public void RefreshQuestReplaceUI()
	{
		bool canReplace = BPQuestManager.Instance.CanReplaceQuest();

		// A completed quest always shows the unavailable sprite, whatever the quest manager
		// allows.
		if (data != null && data.Progress >= data.Target)
		{
			canReplace = false;
		}

		GUIUtil.SetImageSprite(replaceImage, canReplace ? replaceAvailableSprite : replaceUnavailableSprite);
	}

	public void OnPressReplace()
	{
		bool canReplace = BPQuestManager.Instance.CanReplaceQuest();

		// Presses are ignored while the owning view plays animations, and for completed quests, so
		// a quest is not replaced mid-payout.
		if (owner.IsPlayingAnimations)
		{
			return;
		}

		if (data != null && data.Progress >= data.Target)
		{
			return;
		}

		if (canReplace)
		{
			// Replacement happens only after the player confirms with yes; the no button has no
			// action.
			TSPopup.PushDoubleButtonsMessageLocalized(
				BPPopupPriority.Normal,
				"popup_dailyquest_replace_title",
				"popup_dailyquest_replace_message",
				"common_yes",
				"common_no",
				ReplaceQuestInternal,
				null
			);
		}
		else
		{
			string message = TSLocalization.GetTranslation("warrant_replace_unavailable_flyoff");
			UICommonFlyoff.Play(message);
		}
	}

	private void ReplaceQuestInternal()
	{
		// Make request to server!
		MetaGame.DailyQuests.TryReplaceQuest(this.data, (bool serverSuccess) => {
		});
	}

	public void OnPressInfo()
	{
		data.ShowTooltip(tooltipLocation);
	}
}
