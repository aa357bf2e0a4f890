/*
 * Spinner view driven by UISpinner's coroutines. The transition routines run the view lifecycle
 * hooks in order and block input while the view is shown. They clear IsInTransition before
 * invoking the callback, so UISpinner's follow-up check is not skipped. The view also plays a
 * black overlay on request, which delays any transition out until it finishes. It hides itself
 * while MetaGame reports a blocking popup.
 */
using System;

using System.Collections;

using FENRIREX;

using UnityEngine;
using UnityEngine.UI;

public class UISpinnerView : TSViewController
{
    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private GameObject inputBlockPanel;

    [SerializeField]
    private Text messageText;
    [SerializeField]
    private TSEffectsGroup blackOverlayToOpaque;

    private bool isPlayingBoardSyncPreperationEvent = false;
    
    public void UpdateViewComponents(UISpinnerMessageData data)
    {
        GUIUtil.SetTextLocalization(messageText, data.messageKey);
    }
    
    /// <summary>
    /// Resets the overlay effect to its start state on every appearance.
    /// </summary>
    public override void ViewWillAppear(bool animated)
    {
        GUIUtil.SetActive(inputBlockPanel, true);
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;

        blackOverlayToOpaque.ResetToStart();
    }

    public override void ViewDidDisappear(bool animated)
    {
        GUIUtil.SetActive(inputBlockPanel, false);
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    private bool isHidingForPopup = false;
    private void Update()
    {
        if(!SingleSceneSingleton<MetaGame>.Exists)
        {
            return;
        }

        // While the popup flag stays set, alpha is forced to 0 each frame. When the flag is
        // cleared during a transition, alpha is left to the transition.
        if(isHidingForPopup && isHidingForPopup == SingleSceneSingleton<MetaGame>.Instance.ShouldKillMatchDueToBlockingPopup)
        {
            canvasGroup.alpha = 0f;
            return;
        }

        isHidingForPopup = SingleSceneSingleton<MetaGame>.Instance.ShouldKillMatchDueToBlockingPopup;
        if(!isHidingForPopup && IsInTransition)
        {
            return;
        }

        canvasGroup.alpha = isHidingForPopup ? 0 : 1;
    }

    public override void Back()
    {
        //no op, the spinner cannot be dismissed
    }

    public void PlayBoardSyncPreperationEvent(Action onFinished)
    {
        isPlayingBoardSyncPreperationEvent = true;
        // One-shot listener: it clears the flag, removes every listener on the overlay's finished
        // event and then calls onFinished.
        blackOverlayToOpaque.onFinished.AddListener(() =>
        {
            isPlayingBoardSyncPreperationEvent = false;
            blackOverlayToOpaque.onFinished.RemoveAllListeners();
            onFinished?.Invoke();
        });
        blackOverlayToOpaque.Play(true);
    }

    public IEnumerator TransitionInRoutine(Action callback)
    {
        SetIsInTransition(true);
        ViewWillAppear(true);
        gameObject.SetActive(true);
        yield return StartTransitionIn(true);
        SetDefaultSelected();
        SetIsInTransition(false);
        ViewDidAppear(true);
        callback?.Invoke();
    }

    public IEnumerator TransitionOutRoutine(Action callback)
    {
        SetIsInTransition(true);
        // Waits frame by frame so the overlay finishes before the view starts to disappear.
        while (isPlayingBoardSyncPreperationEvent == true)
        {
            yield return null;
        }

        ViewWillDisappear(true);
        yield return StartTransitionOut(true);
        SetIsInTransition(false);
        ViewDidDisappear(true);
        gameObject.SetActive(false);
        OnViewDisabled();
        callback?.Invoke();
    }
}
