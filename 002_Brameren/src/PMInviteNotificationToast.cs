/*
 * Invite toast that shows the host's highlighted name, with a button that opens the gang view at
 * that host. internalState keeps Show and Hide from replaying their effects. So when the button
 * hides the toast and the manager later calls Hide, the out effect plays only once.
 */
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

public class PMInviteNotificationToast : NotificationToast
{
    [SerializeField]
    private Text inviteMessageText = null;
    [SerializeField]
    private TSEffectsGroup inEffect = null;
    [SerializeField]
    private TSEffectsGroup outEffect = null;

    private PMInviteNotificationData cachedData;
    private bool internalState = false;

    public override void SetData(NotificationData inviteData)
    {
        cachedData = (PMInviteNotificationData)inviteData;
        UpdateMessageText();
    }

    public override void Show()
    {
        if(internalState == false)
        {
            internalState = true;
            inEffect.Play(true);
        }
    }

    public override void Hide()
    {
        if (internalState == true)
        {
            outEffect.Play(true);
            internalState = false;
        }
    }

    private void UpdateMessageText()
    {
        string inviteMessageTemplate = TSLocalization.GetTranslation("privatematch_invited_notification");
        // Falls back to built-in English text when the key has no translation; any template used
        // must hold a {0} slot for the name.
        if (string.IsNullOrEmpty(inviteMessageTemplate))
        {
            inviteMessageTemplate = "{0} invited you to a private match.";
        }

        // Wrapping the name in a rich-text color tag colours only the name inside the sentence.
        string highlightedHostName = string.Format("<color=#F9C539FF>{0}</color>", cachedData.hostName);
        string inviteMessage = string.Format(inviteMessageTemplate, highlightedHostName);
        GUIUtil.SetText(inviteMessageText, inviteMessage);
    }

    public void OnPressGoTo()
    {
        if (SwipeController.activeController == null)
        {
            return;
        }

        if (!SingleSceneSingleton<MenuGUIManager>.Exists)
        {
            return;
        }

        // Hiding here does not end the manager's timer; the entry stays queued until its duration
        // runs out.
        Hide();

        GangViewController gangViewController = SingleSceneSingleton<MenuGUIManager>.Instance.GangViewController;
        if(gangViewController != null)
        {
            // Hands the host's UID to the gang view before swiping to it.
            gangViewController.JumpToFriendUIDOnEnable(cachedData.hostUID);
        }

        SingleSceneSingleton<MenuGUIManager>.Instance.PopActiveMenuPopups();
        SingleSceneSingleton<MenuGUIManager>.Instance.PopOverlayingViewOnRoot(false);
        SwipeController.activeController.JumpToIndex(GangViewController.SWIPEMENU_GANG_INDEX);
    }
}
