/*
 * Button row data pairing a title key and lock flag with the press callback.
 */
using System;


public class ButtonSettingCellData : BaseSettingCellData {

    public Action onButtonPressed;

    public ButtonSettingCellData(string titleKey, Action onButtonPressed, bool isLocked = false) : base(titleKey, isLocked) {
        this.onButtonPressed = onButtonPressed;
    }
}
