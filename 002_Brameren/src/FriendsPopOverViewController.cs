/*
 * Shows a friend picker on a navigation stack and passes the chosen friend's uid and name to a
 * callback set through SetCallback, then pops itself. The handler's onFriendSelected event is
 * hooked only while the view is enabled. A pick, the confirm button and Back all leave through the
 * same pop, which is skipped while the navigation controller is missing or mid-transition.
 */
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

public class FriendsPopOverViewController : TSViewController
{
    [SerializeField]
    private FriendsTableViewHandler handler;

    private event System.Action<long, string> onSelectFriend;

    public void SetCallback(System.Action<long, string> onSelectFriend)
    {
        this.onSelectFriend = onSelectFriend;
    }

    public override void OnViewEnabled()
    {
        handler.onFriendSelected += OnOptionSelected;
    }

    public override void OnViewDisabled()
    {
        handler.onFriendSelected -= OnOptionSelected;
    }

    public void ConfirmSelection(long uid, string name)
    {
        if (onSelectFriend != null)
        {
            onSelectFriend(uid, name);
        }
        
        OnPressBackButton();
    }

    public void OnOptionSelected(long uid, string name)
    {
        ConfirmSelection(uid, name);
    }

    public void OnPressConfirm()
    {
        // Confirming without a pick reports uid -1 and a null name to the callback.
        ConfirmSelection(-1, null);
    }

    public void OnPressBackButton()
    {
        if (this.NavigationController == null || this.NavigationController.IsInTransition) return;

        NavigationController.PopViewController(false);
    }

    public override void Back()
    {
        OnPressBackButton();
    }
}
