/*
 * Renders a pending private-match invite as a localized sentence with the host's name highlighted,
 * and lets the player accept or decline it. Both actions call MetaGame.PrivateMatch with the host
 * UID from inviteData and then ask the owning handler to rebuild the friend list.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSelectableInviteCell : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
    [SerializeField]
    private Text text;

    private FriendsTableViewHandler owner;

    private PlayerSelectableCellData data;

    public void SetData(FriendsTableViewHandler owner, PlayerSelectableCellData data, int dataIndex)
    {
        this.dataIndex = dataIndex;
        this.owner = owner;
        this.data = data;

        RefreshCellView();
    }

    public override void RefreshCellView()
    {
        base.RefreshCellView();

        string rawText = TSLocalization.GetTranslation("privatematch_invited_notification", true, true);

        // If the translation is missing or empty, an English template with the same {0} slot is
        // used instead.
        if (string.IsNullOrEmpty(rawText))
        {
            rawText = "{0} invited you to a private match.";
        }

        // The name is wrapped in a rich-text color tag before it fills the {0} slot of the
        // template.
        string colorString = string.Format("<color=#F9C539FF>{0}</color>", data.optionData.name);
        string message = string.Format(rawText, colorString);

        GUIUtil.SetText(text, message);
    }

    public void OnPressDeclineInvite()
    {
        if (data.cellType != PlayerSelectableCellType.PlayerInvite)
        {
            return;
        }

        MetaGame.PrivateMatch.DeclineInviteToMatch(data.inviteData.hostUID, delegate (bool success) { });
        // The list is rebuilt right away, without waiting for the decline callback.
        owner.UpdateFriendList();
    }

    public void OnPressAcceptInvite()
    {
        if (data.cellType != PlayerSelectableCellType.PlayerInvite)
        {
            return;
        }

        // The overlay count raised here is lowered first thing in the callback, whether or not the
        // accept succeeded.
        MasterOverlay.Inc();

        MetaGame.PrivateMatch.AcceptInviteToMatch(long.Parse(data.inviteData.hostUID), delegate (bool success)
        {
            MasterOverlay.Desc();

            if (success)
            {
                SingleSceneSingleton<MenuGUIManager>.Instance.StartJoinPrivateGame(data.inviteData);
            }
            else
            {
                TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_privatematch_noinvite_title", "popup_privatematch_noinvite_message", delegate () { });
            }

            owner.UpdateFriendList();
        });
    }
}
