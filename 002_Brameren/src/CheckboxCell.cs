/*
 * Checkbox row that shows one of two toggle objects for the data's boolean and flips it on press.
 */
using UnityEngine;


public class CheckboxCell : SettingCell<CheckboxSettingCellData> {
    
    [SerializeField] private GameObject toggleOn;
    [SerializeField] private GameObject toggleOff;

    protected override void Refresh() {
        GUIUtil.SetActive(toggleOn, data.value);
        GUIUtil.SetActive(toggleOff, !data.value);
    }

    public void OnPressToggle() {
        if (data.isLocked) {
            return;
        }

        // Mutates the data object itself, so its owner sees the change.
        data.value = !data.value;
        Refresh();
    }

}
