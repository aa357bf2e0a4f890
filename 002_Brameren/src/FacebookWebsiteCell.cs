/*
 * On press, looks up the website URL under its settings identifier and opens it.
 */
using UnityEngine;


public class FacebookWebsiteCell : SettingCell<FacebookWebsiteCellData> {

    public void OnPress_OpenFacebookWebsite() {
        DataManager.SettingsModel.TryGetValue(SettingsIdentifier.FacebookWebsiteIdentifier, out string url);
        Application.OpenURL(url);
    }

}
