/*
 * Progress toast for a warrant quest: a title, a count such as 3/10 and two bars. The preview bar
 * jumps to the new progress, while the main bar and the count start at the last viewed value.
 * After a delay, a coroutine animates them up to the new progress. SetData can run again while the
 * toast is on screen, so each call restarts the animation. internalState keeps Show and Hide from
 * replaying their effects, and the button behaves like the one on the new warrant toast.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;


public class WarrantProgressNotificationToast : NotificationToast
{
    [SerializeField]
    private Text titleText = null;
    [SerializeField]
    private Text progressText = null;
    [SerializeField]
    private Image progressbarFiller = null;
    [SerializeField]
    private Image progressbarFillerPreview = null;
    [SerializeField]
    private TSEffectsGroup inEffect = null;
    [SerializeField]
    private TSEffectsGroup outEffect = null;

    /// <summary>
    /// Handle of the running fill animation, kept so that a new SetData call can stop it.
    /// </summary>
    private Coroutine progressbarRoutine = null;

    private WarrantProgressNotificationData cachedData;
    private bool internalState = false;

    public override void SetData(NotificationData inviteData)
    {
        cachedData = (WarrantProgressNotificationData)inviteData;
        UpdateMessageText();
    }

    public override void Show()
    {
        if(internalState == false)
        {
            internalState = true;
            inEffect.Play(true);
        }
    }

    public override void Hide()
    {
        if (internalState == true)
        {
            outEffect.Play(true);
            internalState = false;
        }
    }

    private void UpdateMessageText()
    {
        GUIUtil.SetText(titleText, cachedData.quest.Title);

        float activeValue = cachedData.quest.ViewedProgress;
        // A negative viewed value is shown as 0.
        if (activeValue < 0f)
        {
            activeValue = 0f;
        }

        string progressString = string.Format("{0}/{1}", activeValue, cachedData.quest.Target);
        GUIUtil.SetText(progressText, progressString);
        GUIUtil.SetImageFillAmount(progressbarFillerPreview, cachedData.quest.NormalizedProgress);
        GUIUtil.SetImageFillAmount(progressbarFiller, cachedData.quest.NormalizedViewedProgress);

		// Stopping the old routine keeps two animations from writing to the same bar and text.
		if(progressbarRoutine != null)
		{
			StopCoroutine(progressbarRoutine);
		}

		progressbarRoutine = StartCoroutine(PlayProgressRoutine());
    }

    IEnumerator PlayProgressRoutine()
    {
        // The bars hold their starting state for 1 s of real time before animating.
        yield return CoroutineUtil.WaitForSecondsRealtime(1f);
			
        float viewedFromProgress = cachedData.quest.ViewedProgress;
        if(viewedFromProgress < 0f)
        {
            viewedFromProgress = 0f;
        }

        float viewedToProgress = cachedData.quest.Progress;
        float normalizedFromValue = cachedData.quest.NormalizedViewedProgress;
        float normalizedToValue = cachedData.quest.NormalizedProgress;
        
        float duration = 0.8f;
        float startTime = Time.unscaledTime;
        float endTime = startTime + duration;
        while (Time.unscaledTime < endTime)
        {
            // Fraction of the 0.8 s that has elapsed; it stays between 0 and just under 1 inside
            // the loop.
            float animationProgress = (Time.unscaledTime - startTime) / duration;
            float curViewedQuestProgress = Mathf.Lerp(viewedFromProgress, viewedToProgress, animationProgress);

            // For example, with viewed 2 and progress 5, a quarter of the way in gives 2.75, shown
            // as 3.
            int curViewedQuestProgressInt = Mathf.RoundToInt(curViewedQuestProgress);
            string progressString = string.Format("{0}/{1}", curViewedQuestProgressInt, cachedData.quest.Target);
            GUIUtil.SetText(progressText, progressString);

            float curNormalizedQuestProgress = Mathf.Lerp(normalizedFromValue, normalizedToValue, animationProgress);
            GUIUtil.SetImageFillAmount(progressbarFiller, curNormalizedQuestProgress);

            yield return null;
        }

        // Snaps to the exact end values, since the loop stops before reaching a fraction of 1;
        // this count is printed unrounded.
        GUIUtil.SetText(progressText, string.Format("{0}/{1}", viewedToProgress, cachedData.quest.Target));
        GUIUtil.SetImageFillAmount(progressbarFiller, cachedData.quest.NormalizedProgress);
    }

    public void OnPressGoTo()
    {
        if (SwipeController.activeController == null)
        {
            return;
        }

        if (!SingleSceneSingleton<MenuGUIManager>.Exists)
        {
            return;
        }

        Hide();

        if(!SingleSceneSingleton<MenuGUIManager>.Instance.CanShowWarrants)
        {
            return;
        }

        SingleSceneSingleton<MenuGUIManager>.Instance.PopActiveMenuPopups();
        SingleSceneSingleton<MenuGUIManager>.Instance.PopOverlayingViewOnRoot(false);
        SwipeController.activeController.JumpToIndex(TownViewController.SWIPEMENU_BATTLE_INDEX);
        SingleSceneSingleton<MenuGUIManager>.Instance.PushWarrantsOnRoot();
    }
}
