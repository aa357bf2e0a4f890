/*
 * Read-only row that shows the data's value string in its text field.
 */
using UnityEngine;
using UnityEngine.UI;


public class InformationLabelCell : SettingCell<InformationLabelSettingCellData> {
    
    [SerializeField] private Text valueText;

    protected override void Refresh() {
        GUIUtil.SetText(valueText, data.value);
    }
}
