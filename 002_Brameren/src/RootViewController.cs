/*
 * Pushes the next screen onto the navigation stack: the runtime-chosen `nextViewController` if
 * set, otherwise the inspector-assigned default, optionally triggered automatically when the view
 * appears.
 */
using FENRIREX;
using UnityEngine;

public class RootViewController : TSViewController
{
    [SerializeField]
    private TSViewController defaultNextViewController;
    [HideInInspector]
    public bool pushAutomaticallyOnDidAppear;

    public TSViewController nextViewController;

    public override void ViewDidAppear(bool animated)
    {
        if (pushAutomaticallyOnDidAppear)
        {
            PushNextViewController(animated);
        }
    }

    public void PushNextViewController(bool animated = true)
    {
        // Skipping the push during a running transition keeps a second push from overlapping one
        // already in progress; with no navigation controller, nothing happens.
        if (NavigationController != null && !NavigationController.IsInTransition)
        {
            if (nextViewController == null)
            {
                NavigationController.PushViewController(defaultNextViewController, animated);
            }
            else
            {
                NavigationController.PushViewController(nextViewController, animated);
            }
        }
    }

    public void SetViewControllerToPush(TSViewController viewController)
    {
        nextViewController = viewController;
    }
}
