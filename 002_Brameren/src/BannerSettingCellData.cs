/// <summary>
/// Banner row data holding just a title key; it starts unlocked.
/// </summary>
public class BannerSettingCellData : BaseSettingCellData {

    public BannerSettingCellData(string titleKey) : base(titleKey) {
    }

}
