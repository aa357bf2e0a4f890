/*
 * Abstract base for views managed by a navigation controller. It holds the controller reference
 * and a transition flag that subclasses check to ignore input mid-animation; default Back pops
 * through the controller.
 */
using UnityEngine;

namespace FENRIREX
{
    [RequireComponent(typeof(CanvasGroup))]
    public abstract class TSBaseViewController : MonoBehaviour
    {
        public TSNavigationController NavigationController { get; set; }

        public bool IsInTransition => isInTransition;
        private bool isInTransition;

        public virtual void SetIsInTransition(bool value)
        {
            isInTransition = value;
        }

        #region Virtual Methods

        public virtual void Back()
        {
            // Without a controller, Back only logs a warning and leaves the view in place.
            if (NavigationController == null)
            {
                FENRIREXDebug.LogWarning("Attempting to use NavigationController features without a NavigationController being set!");
                return;
            }

            NavigationController.PopViewController(true);
        }

        #endregion
    }
}
