/// <summary>
/// Shared row data: a title localization key and a lock flag.
/// </summary>
public abstract class BaseSettingCellData {

    public string titleKey;
    public bool isLocked;

    public BaseSettingCellData(string titleKey, bool isLocked = false) {
        this.titleKey = titleKey;
        this.isLocked = isLocked;
    }
}
