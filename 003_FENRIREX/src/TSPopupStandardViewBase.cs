/*
 * Abstract popup view that runs its own show and hide transitions as coroutines and forwards back
 * presses to its owning handler. Each transition wraps the lifecycle calls in a fixed order. The
 * transition flag stays raised while the animation runs, and the caller's callback is invoked only
 * at the end. Subclasses fill text and button components from message data.
 */
using System;
using UnityEngine;

namespace FENRIREX
{
    public abstract class TSPopupStandardViewBase : TSViewController
    {
        [SerializeField] protected CanvasGroup canvasGroup;
        [SerializeField] private GameObject inputBlockPanel;
        [SerializeField] private GameObject loadingSpinner;

        private TSPopupViewHandler handler;

        public abstract void UpdateTextMessage(string message);
        protected abstract void UpdateTextViewComponents(TSPopupMessageData data);
        protected abstract void UpdateButtonViewComponents(TSPopupMessageData data);

        /// <summary>
        /// Showing turns on the input-blocking panel and makes the canvas group interactive again;
        /// ViewDidDisappear reverses both.
        /// </summary>
        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);

            if (inputBlockPanel != null)
            {
                inputBlockPanel.SetActive(true);
            }

            if (canvasGroup != null)
            {
                canvasGroup.interactable = true;
                canvasGroup.blocksRaycasts = true;
            }
        }

        public override void ViewDidDisappear(bool animated)
        {
            base.ViewDidDisappear(animated);

            if (inputBlockPanel != null)
            {
                inputBlockPanel.SetActive(false);
            }

            if (canvasGroup != null)
            {
                canvasGroup.interactable = false;
                canvasGroup.blocksRaycasts = false;
            }
        }

        public override void Back()
        {
            // Back presses during an animation are dropped. SetHandler must have run, since
            // handler is used without a check.
            if (IsInTransition)
            {
                return;
            }

            handler.BackButtonPressed();
        }

        public void TransitionIn(Action callback)
        {
            gameObject.SetActive(true);
            StartCoroutine(TransitionInRoutine(callback));
        }

        public void TransitionOut(Action callback)
        {
            // The object is activated even for a hide because coroutines can only start on an
            // active GameObject.
            gameObject.SetActive(true);
            StartCoroutine(TransitionOutRoutine(callback));
        }

        private System.Collections.IEnumerator TransitionInRoutine(Action callback)
        {
            SetIsInTransition(true);
            ViewWillAppear(true);
            yield return StartTransitionIn(true);
            // Default selection is set once the animation ends, before the flag clears and
            // ViewDidAppear fires.
            SetDefaultSelected();
            SetIsInTransition(false);
            ViewDidAppear(true);
            callback?.Invoke();
        }

        private System.Collections.IEnumerator TransitionOutRoutine(Action callback)
        {
            SetIsInTransition(true);
            ViewWillDisappear(true);
            yield return StartTransitionOut(true);
            SetIsInTransition(false);
            ViewDidDisappear(true);
            // Deactivation and OnViewDisabled come before the callback, so the handler resumes
            // with a fully hidden view.
            gameObject.SetActive(false);
            OnViewDisabled();
            callback?.Invoke();
        }

        /// <summary>
        /// Text first, then the optional spinner (skipped when unassigned), then buttons.
        /// </summary>
        public void UpdateViewComponents(TSPopupMessageData data)
        {
            UpdateTextViewComponents(data);

            if (loadingSpinner != null)
            {
                loadingSpinner.SetActive(data.showLoadingSpinner);
            }

            UpdateButtonViewComponents(data);
        }

        internal void SetHandler(TSStandardPopupViewHandler handler)
        {
            this.handler = handler;
        }
    }
}
