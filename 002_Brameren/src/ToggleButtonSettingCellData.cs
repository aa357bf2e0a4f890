/*
 * Toggle row data: current state, optional sprite, and a press handler that receives a callback to
 * report the resulting state.
 */
using System;
using UnityEngine;


public class ToggleButtonSettingCellData : BaseSettingCellData {
    public Action<Action<bool>> onButtonPressed;
    public bool state;
    public Sprite customGraphic;
    
    public ToggleButtonSettingCellData(string titleKey, Sprite customGraphic, bool state, Action<Action<bool>> onButtonPressed, bool isLocked = false) : base(titleKey, isLocked) {
        this.customGraphic = customGraphic;
        this.state = state;
        this.onButtonPressed = onButtonPressed;
    }

}
