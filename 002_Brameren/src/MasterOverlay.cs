/*
 * Keeps a reference-counted overlay. Each Inc adds a holder and each Desc removes one. The overlay
 * shows and the active swipe controller is blocked only when the count goes from 0 to 1, and both
 * revert when it returns to 0. The static calls do nothing when no instance exists.
 */
using UnityEngine;

public class MasterOverlay : SingleSceneSingleton<MasterOverlay>
{
    [SerializeField]
    private GameObject overlayObject;

    private int counter;

    public static bool State
    {
        get
        {
            if (!SingleSceneSingleton<MasterOverlay>.Exists) return false;
            return !(SingleSceneSingleton<MasterOverlay>.Instance.counter == 0);
        }
    }

    public static void Inc()
    {
        if (!SingleSceneSingleton<MasterOverlay>.Exists) return;
        SingleSceneSingleton<MasterOverlay>.Instance.IncInternal();
    }

    /// <summary>
    /// Returns true once the count is zero, or when there is no instance, so the caller can tell
    /// that the last holder released it.
    /// </summary>
    public static bool Desc()
    {
        if (!SingleSceneSingleton<MasterOverlay>.Exists) return true;
        SingleSceneSingleton<MasterOverlay>.Instance.DescInternal();
        return SingleSceneSingleton<MasterOverlay>.Instance.counter == 0;
    }

    protected override void Awake()
    {
        SetInstance(this);
    }

    private void IncInternal()
    {
        counter++;

        if (counter == 1)
        {
            GUIUtil.SetActive(overlayObject, true);
            if (SwipeController.activeController != null)
            {
                SwipeController.activeController.Block();
            }
        }
    }

    private void DescInternal()
    {
        // A Desc at zero leaves the count at zero. For example, Inc, Desc, Desc, Inc shows the
        // overlay again at once.
        if (counter == 0) return;
        counter--;
        if (counter == 0)
        {
            GUIUtil.SetActive(overlayObject, false);
            if (SwipeController.activeController != null)
            {
                SwipeController.activeController.Unblock();
            }
        }
    }
}
