/*
 * On press, opens the URL stored under TwitterWebsiteIdentifier in the settings model.
 */
using UnityEngine;


public class TwitterWebsiteCell : SettingCell<TwitterWebsiteCellData> {

    public void OnPress_OpenFacebookWebsite() {
        DataManager.SettingsModel.TryGetValue(SettingsIdentifier.TwitterWebsiteIdentifier, out string url);
        Application.OpenURL(url);
    }

}
