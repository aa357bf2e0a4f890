/*
 * Toggle row whose press hands a completion callback to the data's handler; the handler reports
 * the new state, which is stored before the whole row redraws.
 */
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;


public class ToggleButtonCell : SettingCell<ToggleButtonSettingCellData> {

    [SerializeField] private Image image;
    [SerializeField] private GameObject onContainer;
    [SerializeField] private GameObject offContainer;

    protected override void Refresh() {
        // A null custom graphic leaves the image's current sprite in place.
        if (data.customGraphic != null) {
            GUIUtil.SetImageSprite(image, data.customGraphic);
        }

        GUIUtil.SetActive(onContainer, data.state);
        GUIUtil.SetActive(offContainer, !data.state);
    }

    public void OnPressButton() {
        if (data.isLocked) {
            return;
        }

        if (data.onButtonPressed != null) {
            data.onButtonPressed(OnPressHandled);
        }
    }

    private void OnPressHandled(bool newState) {
        data.state = newState;
        RefreshCellView();
    }
}
