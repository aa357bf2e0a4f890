/// <summary>
/// Username row data: fixed title and info keys, locked when the profile disallows nick changes.
/// </summary>
public class UserNameSettingCellData : BaseSettingCellData {
    public string infoText;

    public UserNameSettingCellData() : base("settings_username_title", !SingleSceneSingleton<PlayerProfile>.Instance.CanChangeNick) {
        infoText = "settings_username_info";
    }
}
