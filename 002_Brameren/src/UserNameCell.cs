/*
 * Username row showing the profile's current nick and a localized info line; a press opens the
 * nickname editor, or a notice popup when the row is locked.
 */
using UnityEngine;
using UnityEngine.UI;


public class UserNameCell : SettingCell<UserNameSettingCellData> {

    [SerializeField] private Text currentInputText;
    [SerializeField] private Text infoText;

    protected override void Refresh() {
        GUIUtil.SetText(currentInputText, SingleSceneSingleton<PlayerProfile>.Instance.Nick.value);
        GUIUtil.SetTextLocalization(infoText, data.infoText);
    }

    private void StartEditName() {
        SingleSceneSingleton<MenuGUIManager>.Instance.ShowEditNickname(() => {
            // After editing, the lock is recomputed from whether the profile still allows a nick
            // change, then the full row redraws.
            data.isLocked = !SingleSceneSingleton<PlayerProfile>.Instance.CanChangeNick;
            RefreshCellView();
        });
    }

    public void OnPressChangeInput() {
        if (data.isLocked) {
            TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_nickname_notallowed_title", "popup_nickname_notallowed_message", delegate {
                // NOOP!
            });
            return;
        }
        StartEditName();
    }
}
