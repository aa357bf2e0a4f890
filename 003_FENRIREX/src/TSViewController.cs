/*
 * Drives a view's appearance and disappearance. StartTransitionIn and StartTransitionOut either
 * snap the CanvasGroup alpha and skip effect groups to their end, play the listed TSEffectsGroups
 * and wait until all report finished, or fall back to a 0.2-second alpha fade when none are
 * listed. Each returns the running Coroutine, or null when nothing is animated. The in and out
 * routines share finishedTransitionsCounter, isTransitioningIn and isTransitionFinished, so one
 * transition's completion is counted against whichever direction was started last. The view-state
 * methods are empty virtual hooks for subclasses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace FENRIREX
{
    public class TSViewController : TSBaseViewController
    {

        [Tooltip("The gameObject that will be selected automatically on \"ViewDidAppear\"")]
        [SerializeField]
        protected GameObject    DefaultSelected;

        [Tooltip("Determines whether Back() will be called automatically when the back button is pressed.")]
        [SerializeField]
        protected bool         backButtonEnabled = false;

        /** Effects that play when entering view **/
        [Tooltip("Effects that play when entering view")]
        [SerializeField]
        protected List<TSEffectsGroup> transitionInTween = new List<TSEffectsGroup>();

        /** Play direction to play IN the effectGroups**/
        [Tooltip("Play direction to play IN EffectGroups")]
        [SerializeField]
        protected bool playTransitionInTweenForward = true;

        /** Effects that play when leaving view  **/
        [Tooltip("Effects that play when leaving view")]
        [SerializeField]
        protected List<TSEffectsGroup> transitionOutTween = new List<TSEffectsGroup>();

        /** Play direction to play OUT the effectGroups**/
        [Tooltip("Play direction to play OUT EffectGroups")]
        [SerializeField]
        protected bool playTransitionOutTweenForward = true;

        /** If there are no set tween effects defined, use a fade for the default transition **/
        [Tooltip("If enabled, will play fade routine when no transitions are defined.")]
        [SerializeField]
        protected bool playFallbackTransitionIfNoEffects = true;

        /// <summary>
        /// When set, the fallback fade uses unscaled time, so it still advances while
        /// Time.timeScale is 0.
        /// </summary>
        [Tooltip("If enabled, will play fade routine when no transitions are defined.")]
        [SerializeField]
        protected bool playFallbackTransitionUnscaled = true;


        private CanvasGroup viewControllerPanel;

        /// <summary>
        /// Counts onFinished callbacks and is reset to 0 only when the count for the current
        /// direction is reached.
        /// </summary>
        private int finishedTransitionsCounter;
        private bool isTransitioningIn;
        private bool isTransitionFinished;

        /** Canvas group containing all content in the for the viewController view **/
        public CanvasGroup ViewControllerPanel
        {
            // Looked up lazily. If there is no CanvasGroup, this stays null and GetComponent runs
            // again on every access.
            get
            {
                if (viewControllerPanel == null)
                {
                    viewControllerPanel = GetComponent<CanvasGroup>();
                }
                return viewControllerPanel;
            }
        }

        public virtual void HandleInput()
        {
            // Back is called only when the option is enabled and a back press is detected in the
            // same call.
            if (backButtonEnabled && TSBackPressHandler.DidPressBack())
            {
                Back();
            }
        }

    /** VIEW STATES, can be used to trigger Sounds/Animations/etc **/
        public virtual void ViewWillAppear(bool animated)
        {
        }

        public virtual void OnViewEnabled()
        {
        }

        public virtual void ViewDidAppear(bool animated)
        {
        }

        /// <summary>
        /// Focus moves only when DefaultSelected is set; nothing here calls this automatically.
        /// </summary>
        public void SetDefaultSelected()
        {
            if (DefaultSelected != null)
            {
                UGUIUtil.SetSelectedGameObject(DefaultSelected);
            }
        }

        public virtual void ViewWillDisappear(bool animated)
        {
        }
        public virtual void OnViewDisabled()
        {

        }
        public virtual void ViewDidDisappear(bool animated)
        {
        }

        public virtual void SetDefaultSelected(GameObject gameObject)
        {
            DefaultSelected = gameObject;
        }

        public virtual GameObject GetDefaultSelected()
        {
            return DefaultSelected;
        }

        public Coroutine StartTransitionIn(bool animated)
        {
            if (gameObject == null)
            {
                return null;
            }

            // Activation comes first, so the coroutines below can start. OnViewEnabled runs only
            // when this call is what activated the object.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                OnViewEnabled();
            }
	    
            // Snaps when not animated, or when the fallback is disabled and no effects are listed.
            // Listed effects are skipped to their end so they rest in their final state.
            if (!animated || (playFallbackTransitionIfNoEffects == false && transitionInTween.Count == 0))
            {
                if (ViewControllerPanel != null)
                {
                    ViewControllerPanel.alpha = 1.0f;
                }
                if (transitionInTween.Count != 0)
                {
                    for (int i = 0; i < transitionInTween.Count; ++i)
                    {
                        if (transitionInTween[i] != null)
                        {
                            transitionInTween[i].SkipToEnd();
                        }
                    }
                }
            }
            else if (animated)
            {
                if (transitionInTween.Count == 0)
                {
                    if (ViewControllerPanel != null)
                    {
                        // FadeRoutine fades from the current alpha, so it is reset to 0 here to
                        // make the fade always run from invisible to fully visible.
                        ViewControllerPanel.alpha = 0.0f;
                    }
                    return StartCoroutine(FadeRoutine(1.0f));
                }
                else
                {
                    return StartCoroutine(WaitForTransitionInRoutine());
                }
            }

            return null;
        }

        public Coroutine StartTransitionOut(bool animated)
        {
            // Snapping out sets alpha to 0, ends any effects, then deactivates the object.
            if (!animated || (playFallbackTransitionIfNoEffects == false && transitionOutTween.Count == 0))
            {
                if (ViewControllerPanel != null)
                {
                    ViewControllerPanel.alpha = 0.0f;
                }
                if (transitionOutTween.Count != 0)
                {
                    for (int i = 0; i < transitionOutTween.Count; ++i)
                    {
                        if (transitionOutTween[i] != null)
                        {
                            transitionOutTween[i].SkipToEnd();
                        }
                    }
                }
                if (gameObject.activeSelf)
                {
                    gameObject.SetActive(false);
	        }
            }
            else if (animated)
            {
                // StartCoroutine needs an active GameObject. The animated path leaves the object
                // active with alpha 0 or the effects' end state.
                if (!gameObject.activeSelf)
                {
                    gameObject.SetActive(true);
                }
                if (transitionOutTween.Count == 0)
                {
                    return StartCoroutine(FadeRoutine(0.0f));
                }
                else
                {
                    return StartCoroutine(WaitForTransitionOutRoutine());
                }
            }

            return null;
        }

        protected virtual IEnumerator WaitForTransitionInRoutine()
        {
            // Waits one frame before reading the list and starting effects.
            yield return null;

            // When the list holds only nulls, the transition counts as done at once and the wait
            // loop below is skipped.
            isTransitionFinished = CountListed(transitionInTween) == 0;
            // Tells OnTransitionFinished which list's size to compare the counter against.
            isTransitioningIn = true;
            for (int i = 0; i < transitionInTween.Count; ++i)
            {
                TSEffectsGroup effects = transitionInTween[i];
                if (effects == null)
                {
                    continue;
                }

                if (effects.onFinished == null)
                {
                    effects.onFinished = new UnityEngine.Events.UnityEvent();
                }
                // The listener is added for this run and removed after the wait, so callbacks do
                // not pile up across repeated transitions.
                effects.onFinished.AddListener(OnTransitionFinished);

                effects.Play(playTransitionInTweenForward);
            }

            // Polls once per frame until enough groups have reported finished.
            while (!isTransitionFinished)
            {
                yield return CoroutineUtil.WaitForEndOfFrame;
            }

            for (int i = 0; i < transitionInTween.Count; ++i)
            {
                TSEffectsGroup effects = transitionInTween[i];
                if (effects == null)
                {
                    continue;
                }

                if (effects.onFinished == null)
                {
                    effects.onFinished = new UnityEngine.Events.UnityEvent();
                }
                effects.onFinished.RemoveListener(OnTransitionFinished);
            }
        }

        protected virtual IEnumerator WaitForTransitionOutRoutine()
        {
            yield return null;

            isTransitionFinished = CountListed(transitionOutTween) == 0;
            // Makes OnTransitionFinished measure completion against transitionOutTween.
            isTransitioningIn = false;
            for (int i = 0; i < transitionOutTween.Count; ++i)
            {
                TSEffectsGroup effects = transitionOutTween[i];
                if (effects == null)
                {
                    continue;
                }

                if (effects.onFinished == null)
                {
                    effects.onFinished = new UnityEngine.Events.UnityEvent();
                }
                effects.onFinished.AddListener(OnTransitionFinished);

                effects.Play(playTransitionOutTweenForward);
            }

            while (!isTransitionFinished)
            {
                yield return CoroutineUtil.WaitForEndOfFrame;
            }

            for (int i = 0; i < transitionOutTween.Count; ++i)
            {
                TSEffectsGroup effects = transitionOutTween[i];
                if (effects == null)
                {
                    continue;
                }

                if (effects.onFinished == null)
                {
                    effects.onFinished = new UnityEngine.Events.UnityEvent();
                }
                // Removes the listener added for this run, so a later in-transition is not counted
                // by stale callbacks.
                effects.onFinished.RemoveListener(OnTransitionFinished);
            }
        }

        /// <summary>
        /// Finished when the count reaches the number of non-null groups in the list for the current direction. With 3
        /// in-effects, the third callback ends it.
        /// </summary>
        void OnTransitionFinished()
        {
            finishedTransitionsCounter++;
            if (isTransitioningIn && finishedTransitionsCounter >= CountListed(transitionInTween)
                || !isTransitioningIn && finishedTransitionsCounter >= CountListed(transitionOutTween))
            {
                finishedTransitionsCounter = 0;
                isTransitionFinished = true;
            }
        }

        /// <summary>
        /// Counts non-null entries only, matching the number of groups that get a listener and are
        /// played.
        /// </summary>
        private static int CountListed(List<TSEffectsGroup> groups)
        {
            int count = 0;
            for (int i = 0; i < groups.Count; ++i)
            {
                if (groups[i] != null)
                {
                    ++count;
                }
            }
            return count;
        }

        protected IEnumerator FadeRoutine(float goalAlpha)
        {
            // Starts from the panel's current alpha. ViewControllerPanel must not be null, because
            // it is read and written without a check.
            float startAlpha = ViewControllerPanel.alpha;

            float duration = 0.2f;
            float time = 0;

            while (time < duration)
            {
                if (playFallbackTransitionUnscaled)
                {
                    time += Time.unscaledDeltaTime;
                }
                else
                {
                    time += Time.deltaTime;
                }

                float percent = time / duration;
                // Quadratic easing: at 0.1 seconds, percent goes from 0.5 to 0.25, so a fade from
                // 0 to 1 sits at alpha 0.25. Once time reaches 0.2, percent is at least 1, and
                // Lerp clamps to the goal.
                percent *= percent;
                ViewControllerPanel.alpha = Mathf.Lerp(startAlpha, goalAlpha, percent);
                yield return CoroutineUtil.WaitForEndOfFrame;
            }
            ViewControllerPanel.alpha = goalAlpha;
        }

    }
}
