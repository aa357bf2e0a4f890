/*
 * Holds the settings for the loading panel's background, spinner and logo sequence, and plays them
 * as coroutines that SceneGroupLoader chains together to show and hide the panel. Each part starts
 * its effect groups and, when asked, waits out its fade time in real time.
 */
using System.Collections;
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;

namespace GalraTix
{
    [System.Serializable]
    public class SceneGroupLoadingObject
    {
        /// <summary>
        /// One animated piece of the panel. fadeDuration is waited after its in or out effects
        /// play. showDuration is the hold time for a logo, and for the background it is the minimum
        /// time the loader keeps the panel up.
        /// </summary>
        [System.Serializable]
        public class VisualObject
        {
            public GameObject gameObject;
            public float showDuration;
            public float fadeDuration;
            public List<TSEffectsGroup> inEffects = new List<TSEffectsGroup>();
            public List<TSEffectsGroup> outEffects = new List<TSEffectsGroup>();
        }

        public VisualObject spinner;
        public VisualObject backgroundObject;
        public float waitBeforeLogoShowDuration;

        public List<VisualObject> logos = new List<VisualObject>();

        /// <summary>
        /// Plays the logos one after another. Example: a waitBeforeLogoShowDuration of 0.5 and two
        /// logos with a fadeDuration of 0.5 and a showDuration of 2 take 0.5 + 2 × (0.5 + 2 + 0.5)
        /// = 6.5 real seconds.
        /// </summary>
        internal IEnumerator PlayLogoRoutine(bool waitBeforeLogoShow)
        {
            if (waitBeforeLogoShow)
            {
                yield return CoroutineUtil.WaitForSecondsRealtime(waitBeforeLogoShowDuration);
            }

            foreach (var logo in logos)
            {
                for (int a = 0; a < logo.inEffects.Count; a++)
                {
                    logo.inEffects[a].Play(true);
                }
                yield return CoroutineUtil.WaitForSecondsRealtime(logo.fadeDuration);
                yield return CoroutineUtil.WaitForSecondsRealtime(logo.showDuration);
                for (int a = 0; a < logo.outEffects.Count; a++)
                {
                    logo.outEffects[a].Play(true);
                }
                yield return CoroutineUtil.WaitForSecondsRealtime(logo.fadeDuration);
            }
        }

        /// <summary>
        /// Unlike the spinner routines, this uses backgroundObject and its effect lists without
        /// null checks.
        /// </summary>
        internal IEnumerator FadeInBackgroundRoutine(bool waitForFade)
        {
            for (int a = 0; a < backgroundObject.inEffects.Count; a++)
            {
                backgroundObject.inEffects[a].Play(true);
            }
            if (waitForFade)
            {
                yield return CoroutineUtil.WaitForSecondsRealtime(backgroundObject.fadeDuration);
            }
        }

        internal IEnumerator FadeOutBackgroundRoutine(bool waitForFade)
        {
            for (int a = 0; a < backgroundObject.outEffects.Count; a++)
            {
                backgroundObject.outEffects[a].Play(true);
            }
            if (waitForFade)
            {
                yield return CoroutineUtil.WaitForSecondsRealtime(backgroundObject.fadeDuration);
            }
        }

        internal IEnumerator FadeInSpinner(bool waitForFade)
        {
            // The spinner is optional: a null spinner or a null effect list makes this routine
            // finish at once.
            if (spinner != null && spinner.inEffects != null)
            {
                for (int a = 0; a < spinner.inEffects.Count; a++)
                {
                    spinner.inEffects[a].Play(true);
                }
                if (waitForFade)
                {
                    yield return CoroutineUtil.WaitForSecondsRealtime(spinner.fadeDuration);
                }
            }
        }

        internal IEnumerator FadeOutSpinner(bool waitForFade)
        {
            if (spinner != null && spinner.outEffects != null)
            {
                for (int a = 0; a < spinner.outEffects.Count; a++)
                {
                    spinner.outEffects[a].Play(true);
                }
                if (waitForFade)
                {
                    yield return CoroutineUtil.WaitForSecondsRealtime(spinner.fadeDuration);
                }
            }
        }
    }
}
