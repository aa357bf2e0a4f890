/*
 * Settings screen controller. It rebuilds the settings table each time the view is enabled, and on
 * back pops the overlaying view from the root unless navigation is missing or in transition.
 */
using UnityEngine;
using FENRIREX;

public class SettingsViewController : TSViewController
{
    [SerializeField] SettingsTableViewHandler handler;

    public override void OnViewEnabled()
    {
        handler.ResetTableView();
    }

    void OnPressBack()
    {
        if (NavigationController == null || NavigationController.IsInTransition)
        {
            return;
        }

        if (MenuGUIManager.Exists)
        {
            MenuGUIManager.Instance.PopOverlayingViewOnRoot();
        }
    }

    public override void Back()
    {
        OnPressBack();
    }
}
