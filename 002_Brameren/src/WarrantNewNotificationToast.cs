/*
 * Toast announcing a new warrant: a localized static title followed by the quest title. Its button
 * hides the toast. When the menu allows warrants, it also clears popups and overlays, swipes to
 * the battle page and pushes the warrants view. internalState stops repeated Show or Hide calls
 * from replaying effects.
 */
using UnityEngine;
using UnityEngine.UI;

using FENRIREX;

public class WarrantNewNotificationToast : NotificationToast
{
    [SerializeField]
    private Text titleText = null;
    [SerializeField]
    private TSEffectsGroup inEffect = null;
    [SerializeField]
    private TSEffectsGroup outEffect = null;

    private WarrantNewNotificationData cachedData;
    private bool internalState = false;

    public override void SetData(NotificationData inviteData)
    {
        cachedData = (WarrantNewNotificationData)inviteData;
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
        string staticTitle = TSLocalization.GetTranslation("warrant_toast_static_title");
        string warrantTitle = cachedData.quest.Title;

        // The two titles are joined with one space; unlike the invite toast, there is no fallback
        // text.
        string messageText = string.Format("{0} {1}", staticTitle, warrantTitle);
        GUIUtil.SetText(titleText, messageText);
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

        // The toast hides even when warrants cannot be shown, and then nothing else happens.
        Hide();

        if(!SingleSceneSingleton<MenuGUIManager>.Instance.CanShowWarrants)
        {
            return;
        }

        SingleSceneSingleton<MenuGUIManager>.Instance.PopActiveMenuPopups();
        SingleSceneSingleton<MenuGUIManager>.Instance.PopOverlayingViewOnRoot(false);
        SwipeController.activeController.JumpToIndex(TownViewController.SWIPEMENU_BATTLE_INDEX);
        SingleSceneSingleton<MenuGUIManager>.Instance.PushWarrantsOnRoot();
    }
}
