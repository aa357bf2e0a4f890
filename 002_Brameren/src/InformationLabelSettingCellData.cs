/// <summary>
/// Label row data: a title key plus a value shown as given.
/// </summary>
public class InformationLabelSettingCellData : BaseSettingCellData {
    public string value;

    public InformationLabelSettingCellData(string titleKey, string value) : base(titleKey) {
        this.value = value;
    }
}
