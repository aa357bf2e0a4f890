using UnityEngine;
using UnityEngine.EventSystems;
using FENRIREX;

/// <summary>
/// The handler for creating custom style popups
/// </summary>
public class BPPopupHandler : TSStandardPopupViewHandler
{
    /// <summary>
    /// As the controller ( swipecontroller) isnt aware of popups, include a cache
    /// state we can use
    /// </summary>
    private bool cachedBlockState;

    private void Update()
    {
        UpdateBlockingForSwipeController();
    }

    /// <summary>
	/// Have to manually implement the blocking/unblocking for Swipe Controller since its 
	/// doesn't update every frame and have TSPopup as a dependency
	/// </summary>
	private void UpdateBlockingForSwipeController()
    {
        // With no active controller the cache resets to false. A newly active controller is then
        // blocked on the next frame if a popup is still up.
        if (SwipeController.activeController == null)
        {
            cachedBlockState = false;
            return;
        }

        //Check if any popup is active or just got pushed to the queue so there arent any possible timing issues
        bool isBlockNeeded = TSPopup.IsShowingPopup() || UISpinner.IsShowingSpinner() ||
            (SingleSceneSingleton<MetaGame>.Exists && SingleSceneSingleton<MetaGame>.Instance.BlockingPopupCount > 0);

        // Block and Unblock are called only when the state changes, never every frame.
        if (cachedBlockState != isBlockNeeded)
        {
            if (isBlockNeeded)
            {
                SwipeController.activeController.Block();
            }
            else
            {
                SwipeController.activeController.Unblock();
            }

            cachedBlockState = isBlockNeeded;
        }
    }
}
