/// <summary>
/// Checkbox row data: the current boolean, which the checkbox cell flips in place.
/// </summary>
public class CheckboxSettingCellData : BaseSettingCellData {
    
    public bool value;

    public CheckboxSettingCellData(string titleKey, bool value, bool isLocked = false) : base(titleKey, isLocked) {
        this.value = value;
    }
}
