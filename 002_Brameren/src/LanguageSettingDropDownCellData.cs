/// <summary>
/// Language row data with a fixed title key and caller-set lock.
/// </summary>
public class LanguageSettingDropDownCellData : BaseSettingCellData {

    public LanguageSettingDropDownCellData(bool isLocked) : base("settings_language_title", isLocked) {
    }
}
