/*
 * Shows one page at a time from the children of pagesContainer, matching a page by the name
 * pagePrefix plus its one-based number, so zero-based selectedPage 0 is "Page_1". SelectPage
 * stores the new index and then either cross-fades the old and new page in a coroutine or toggles
 * active states at once. OnPageChanged is raised once the switch completes. The prev and next
 * buttons are made non-interactable or hidden according to HasPreviousPage and HasNextPage. In
 * edit mode, Update keeps only the selected page active, so changing selectedPage in the inspector
 * previews it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace FENRIREX
{
    [ExecuteInEditMode]
    public class TSPageViewController : TSViewController
    {
        /** ViewController containing multiple pages (View panels) **/

        [Header("Page ViewController")]

        [SerializeField]
        private int           selectedPage;
        [SerializeField]
        private Transform     pagesContainer;
        [SerializeField]
        private GameObject    pageControlsContainer;
        /// <summary>
        /// The two end-of-range options are independent: this one only toggles interactable, while
        /// disableButtonGameObjectOnEnd hides the buttons, and both may apply at once.
        /// </summary>
        [SerializeField]
        private bool          disableButtonInteractionOnEnd;
        [SerializeField]
        private Button        prevPageButton;
        [SerializeField]
        private Button        nextPageButton;
        /// <summary>
        /// These receive focus when the first or last page is reached, because the button just
        /// pressed may then become non-interactable or hidden.
        /// </summary>
        [SerializeField]
        private GameObject    prevButtonEndSelection;
        [SerializeField]
        private GameObject    nextButtonEndSelection;

        public bool HasPreviousPage
        {
            get { return selectedPage > 0; }
        }

        /// <summary>
        /// On the first page, SelectPage(-1) returns without change, but HasPreviousPage is still
        /// false, so focus still moves to prevButtonEndSelection.
        /// </summary>
        public void SelectPreviousPage()
        {
            SelectPage(selectedPage - 1);
            if (!HasPreviousPage)
                UGUIUtil.SetSelectedGameObject(prevButtonEndSelection);
        }

        public bool HasNextPage
        {
            // numberOfPages comes from the serialized field, not from the child count. With 3
            // pages, HasNextPage is true for indices 0 and 1 only.
            get { return selectedPage < numberOfPages - 1; }
        }

        public void SelectNextPage()
        {
            SelectPage(selectedPage + 1);
            if (!HasNextPage)
                UGUIUtil.SetSelectedGameObject(nextButtonEndSelection);
        }

        /// <summary>
        /// Re-syncs button state whenever the view is enabled, since nothing else updates it until
        /// the next SelectPage.
        /// </summary>
        void OnEnable()
        {
            UpdatePrevNextPageButtons();
        }

        public void Update()
        {
            if (pageControlsContainer != null)
            {
                if (pageControlsContainer.activeSelf != showPageControls)
                {
                    pageControlsContainer.SetActive(showPageControls);
                }
            }

            // Outside play mode this previews the page. pagesContainer must be assigned, because
            // its children are read every editor Update. In play mode, visibility is left to
            // SelectPage.
            if (!Application.isPlaying)
            {
                // selectedPage 1 gives "Page_2". Every other child of pagesContainer is
                // deactivated, so non-page children are hidden too.
                string newPageName = pagePrefix + (selectedPage + 1);
                for (int i = 0; i < pagesContainer.childCount; ++i)
                {
                    Transform child = pagesContainer.GetChild(i);
                    bool isOnPage = child.name == newPageName;
                    // Calls SetActive only when the state differs, so an unchanged frame touches
                    // nothing.
                    if (child.gameObject.activeSelf != isOnPage)
                    {
                        child.gameObject.SetActive(isOnPage);
                    }
                }
            }
        }

        private void UpdatePrevNextPageButtons()
        {
            if (disableButtonInteractionOnEnd)
            {
                if (prevPageButton != null)
                {
                    if (prevPageButton.IsInteractable() != HasPreviousPage)
                    {
                        prevPageButton.interactable = HasPreviousPage;
                    }
                }
                if (nextPageButton != null)
                {
                    if (nextPageButton.IsInteractable() != HasNextPage)
                    {
                        nextPageButton.interactable = HasNextPage;
                    }
                }
            }
            if (disableButtonGameObjectOnEnd)
            {
                if (prevPageButton != null)
                {
                    if (prevPageButton.gameObject.activeSelf != HasPreviousPage)
                    {
                        prevPageButton.gameObject.SetActive(HasPreviousPage);
                    }
                }
                if (nextPageButton != null)
                {
                    if (nextPageButton.gameObject.activeSelf != HasNextPage)
                    {
                        nextPageButton.gameObject.SetActive(HasNextPage);
                    }
                }
            }
        }

        /// <summary>
        /// Out-of-range indices are ignored silently. selectedPage is stored before any fade runs,
        /// so HasPreviousPage, HasNextPage and the button update at the end already reflect the new
        /// page while the animation plays.
        /// </summary>
        public void SelectPage(int newPageIndex, bool animated = true)
        {
            if (newPageIndex < 0 || newPageIndex >= numberOfPages)
                return;

            string oldPageName = pagePrefix + (selectedPage + 1);
            string newPageName = pagePrefix + (newPageIndex + 1);

            selectedPage = newPageIndex;

            if (animated)
            {
                // Searches the whole hierarchy under this controller, not only pagesContainer, and
                // takes the first name match that carries a CanvasRenderer. If either page is not
                // found, the index still changes, but nothing fades and OnPageChanged is not
                // raised.
                CanvasRenderer oldPage = gameObject.FindChildWithName<CanvasRenderer>(oldPageName);
                CanvasRenderer newPage = gameObject.FindChildWithName<CanvasRenderer>(newPageName);
                if (oldPage != null && newPage != null)
                {
                    StartCoroutine(FadePageRoutine(oldPage, newPage));
                }
            }
            else
            {
                // Without animation, only children whose active state changes get their alpha set.
                // The new page is set to 1 and the others to 0, so a later fade starts from known
                // values.
                for (int i = 0; i < pagesContainer.childCount; ++i)
                {
                    Transform child = pagesContainer.GetChild(i);
                    bool isOnPage = child.name == newPageName;
                    if (child.gameObject.activeSelf != isOnPage)
                    {
                        child.gameObject.SetActive(isOnPage);
                        CanvasRenderer renderer = child.GetComponent<CanvasRenderer>();
                        if (renderer != null)
                        {
                            renderer.SetAlpha(isOnPage ? 1 : 0);
                        }
                    }
                }
                OnPageChanged(selectedPage);
            }
            UpdatePrevNextPageButtons();
        }

        /// <summary>
        /// Fades out over 0.2 seconds and then fades in over 0.2 seconds, about 0.4 seconds in all.
        /// It uses unscaled time, so it runs while Time.timeScale is 0. The new page is activated
        /// at alpha 0 first, so it is present but invisible during the fade-out.
        /// </summary>
        private IEnumerator FadePageRoutine(CanvasRenderer oldPage, CanvasRenderer newPage)
        {
            newPage.SetAlpha(0.0f);
            newPage.gameObject.SetActive(true);

            float time = 0;
            float duration = 0.2f;

            /** fade out old page **/
            time = 0;
            while (time < duration)
            {
                time += Time.unscaledDeltaTime;

                // At 0.1 seconds, percent is 0.5 and then 0.25 after squaring, so the old page's
                // alpha is 0.75.
                float percent = time / duration;
                percent *= percent; /** quadratic easing **/
                oldPage.SetAlpha(1.0f - percent);

                yield return CoroutineUtil.WaitForEndOfFrame;
            }
            // The last step can end with alpha slightly above 0, so it is snapped to exactly 0.
            oldPage.SetAlpha(0.0f);
            // When the same page is selected again, both renderers are one object, and
            // deactivating it would hide the page being faded in.
            if (oldPage != newPage)
                oldPage.gameObject.SetActive(false);

            /** fade in new page **/
            time = 0;
            while (time < duration)
            {
                time += Time.unscaledDeltaTime;

                float percent = time / duration;
                percent *= percent; /** quadratic easing **/
                newPage.SetAlpha(percent);

                yield return CoroutineUtil.WaitForEndOfFrame;
            }
            newPage.SetAlpha(1.0f);

            /** Notify pages were changed **/
            OnPageChanged(selectedPage);
        }

        /// <summary>
        /// Starts with an empty handler, so raising the event with no subscribers does not throw.
        /// </summary>
        public event System.Action<int> OnPageChanged = new System.Action<int>((a) => { } );

        [SerializeField]
        private int     numberOfPages = 1;
        [SerializeField]
        private bool    showPageControls = true;
        [SerializeField]
        private string  pagePrefix = "Page_";
        [SerializeField]
        private bool    disableButtonGameObjectOnEnd = true;
    }
}
