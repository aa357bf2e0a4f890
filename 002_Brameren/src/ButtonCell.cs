/// <summary>
/// Button row: a press runs the data's callback unless the row is locked.
/// </summary>
public class ButtonCell : SettingCell<ButtonSettingCellData> {

    public void OnPressButton() {
        if (data.isLocked) {
            return;
        }

        if (data.onButtonPressed != null) {
            data.onButtonPressed();
        }
    }

}
