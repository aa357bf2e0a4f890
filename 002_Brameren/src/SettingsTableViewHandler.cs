/*
 * Feeds the settings screen's scroller its rows: a list of cell data records, each drawn with the
 * prefab that matches its data type. ResetTableView rebuilds that list and reloads the scroller.
 * It also starts a region lookup whose answer is written into a matching information row. While
 * enabled, the handler redraws visible cells when localization changes and polls the GDPR opt-out
 * state so its toggle stays in sync. Toggle and button rows call back into handlers here that flip
 * audio settings or opt-out, open privacy pages, or start a help email.
 */
using Brameren;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.Analytics;

public class SettingsTableViewHandler : MonoBehaviour, IEnhancedScrollerDelegate
{
    #region serialized vars
    /// <summary>
    /// Each prefab is both the template handed to the scroller and the source of that row type's
    /// height.
    /// </summary>
    [SerializeField] private BannerCell bannerCellPrefab;
    [SerializeField] private UserNameCell userNameCellPrefab;
    [SerializeField] private LanguageDropdownCell languageDropdownCellPrefab;
    [SerializeField] private FacebookButtonCell facebookButtonCellPrefab;
    [SerializeField] private InformationLabelCell informationLabelCellPrefab;
    [SerializeField] private ToggleButtonCell toggleButtonCellPrefab;
    [SerializeField] private ButtonCell buttonCellPrefab;
    [SerializeField] private FacebookWebsiteCell facebookWebsitePrefab;
    [SerializeField] private TwitterWebsiteCell twitterWebsitePrefab;
    [SerializeField] private Sprite sfxSprite;
    [SerializeField] private Sprite musicSprite;
    [SerializeField] private Sprite gdprSprite;
    [SerializeField] private EnhancedScroller scroller;

    #endregion

    #region privateMembers
    /// <summary>
    /// Row data in display order. The scroller's data indices index directly into this list.
    /// </summary>
    private List<BaseSettingCellData> dataSet = new List<BaseSettingCellData>();

    /// <summary>
    /// Kept so the opt-out poll can change the toggle state in place without rebuilding the list.
    /// </summary>
    private ToggleButtonSettingCellData gdprSettingData;

    /// <summary>
    /// Starts false. If the player is already opted out, the first poll sees a change and refreshes
    /// the cells.
    /// </summary>
    private bool cachedOptOutState;

    private const string region_title_key = "settings_photonregion_title";
    /// <summary>
    /// Latest region result. It stays none until the lookup answers.
    /// </summary>
    private CloudRegionCode code = CloudRegionCode.none;
    #endregion

    private void Awake()
    {
        // Set in Awake so the scroller can query this handler when ResetTableView later reloads
        // it.
        scroller.Delegate = this;
    }

    private void OnEnable()
    {
        TSLocalization.OnLocalizationUpdated += OnLocalizationUpdated;
        // Polls every 0.2 seconds, starting 0.1 seconds after enabling. The method is named by
        // string here and in CancelInvoke, so renaming CheckOptOutState breaks both calls without
        // a compile error.
        InvokeRepeating("CheckOptOutState", .1f, .2f);
    }

    private void OnDisable()
    {
        TSLocalization.OnLocalizationUpdated -= OnLocalizationUpdated;
        CancelInvoke("CheckOptOutState");
    }

    void OnLocalizationUpdated()
    {
        // Only visible cells are redrawn from the unchanged data, which is enough for localized
        // titles to refresh without a reload.
        scroller.RefreshActiveCellViews();
    }

    private void CheckOptOutState()
    {
        bool state = GDPRHelper.OptedOut;
        if (this.cachedOptOutState != state)
        {
            if (gdprSettingData != null)
            {
                // The toggle shows on when the player is not opted out, hence the negation.
                gdprSettingData.state = !state;
            }
            scroller.RefreshActiveCellViews();
            this.cachedOptOutState = state;
        }
    }

    public void ResetTableView()
    {
        // The lookup answers through a callback that stores the code and writes it into the region
        // row of the current list.
        NetworkPingPhotonRegions.GetBestPhotonRegion(delegate (CloudRegionCode code)
                                                         {
                                                             this.code = code;
                                                             OnRegionCodeUpdated();
                                                         });
        // Replaces the whole list. ReloadData then asks the delegate methods below for the row
        // count, the sizes and the views.
        dataSet = CreateCellDataFromSettings();
        scroller.ReloadData();
    }

    #region IEnhancedScrollerDelegate implementation
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // Each data type maps to one prefab. The scroller hands back a view of that prefab, which
        // SetData then fills.
        BaseSettingCellData typedData = this.dataSet[dataIndex];

        if (typedData is BannerSettingCellData)
        {
            BannerCell cellView = scroller.GetCellView(bannerCellPrefab) as BannerCell;
            cellView.SetData((BannerSettingCellData)this.dataSet[dataIndex]);
            return cellView;
        }
        if (typedData is UserNameSettingCellData)
        {
            UserNameCell cellView = scroller.GetCellView(userNameCellPrefab) as UserNameCell;
            cellView.SetData((UserNameSettingCellData)this.dataSet[dataIndex]);
            return cellView;
        }
        if (typedData is LanguageSettingDropDownCellData)
        {
            LanguageDropdownCell cellView = scroller.GetCellView(languageDropdownCellPrefab) as LanguageDropdownCell;
            cellView.SetData((LanguageSettingDropDownCellData)this.dataSet[dataIndex]);
            return cellView;
        }
        if (typedData is FacebookButtonCellData)
        {
            FacebookButtonCell cellView = scroller.GetCellView(facebookButtonCellPrefab) as FacebookButtonCell;
            cellView.SetData((FacebookButtonCellData)this.dataSet[dataIndex]);
            return cellView;
        }
        if (typedData is InformationLabelSettingCellData)
        {
            InformationLabelCell cellView = scroller.GetCellView(informationLabelCellPrefab) as InformationLabelCell;
            cellView.SetData((InformationLabelSettingCellData)this.dataSet[dataIndex]);
            return cellView;
        }
        if (typedData is ButtonSettingCellData)
        {
            ButtonCell cellView = scroller.GetCellView(buttonCellPrefab) as ButtonCell;
            cellView.SetData((ButtonSettingCellData)this.dataSet[dataIndex]);
            return cellView;
        }
        if (typedData is ToggleButtonSettingCellData)
        {
            ToggleButtonCell cellView = scroller.GetCellView(toggleButtonCellPrefab) as ToggleButtonCell;
            cellView.SetData((ToggleButtonSettingCellData)this.dataSet[dataIndex]);
            return cellView;
        }
        if (typedData is FacebookWebsiteCellData)
        {
            FacebookWebsiteCell cellView = scroller.GetCellView(facebookWebsitePrefab) as FacebookWebsiteCell;
            cellView.SetData((FacebookWebsiteCellData)this.dataSet[dataIndex]);
            return cellView;
        }
        if (typedData is TwitterWebsiteCellData)
        {
            TwitterWebsiteCell cellView = scroller.GetCellView(twitterWebsitePrefab) as TwitterWebsiteCell;
            cellView.SetData((TwitterWebsiteCellData)this.dataSet[dataIndex]);
            return cellView;
        }
        // A data type without a branch here throws, so each new row type needs a branch both here
        // and in GetCellViewSize.
        throw new MissingComponentException(string.Format("SettingsTableViewHandler is missing a visual reference for type {0}", typedData.GetType()));
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        BaseSettingCellData typedData = this.dataSet[dataIndex];

        if (typedData is BannerSettingCellData)
        {
            // Row height is the prefab's sizeDelta.y, which equals its height only when its
            // vertical anchors coincide.
            return this.bannerCellPrefab.GetComponent<RectTransform>().sizeDelta.y;
        }
        if (typedData is UserNameSettingCellData)
        {
            return this.userNameCellPrefab.GetComponent<RectTransform>().sizeDelta.y;
        }
        if (typedData is LanguageSettingDropDownCellData)
        {
            return this.languageDropdownCellPrefab.GetComponent<RectTransform>().sizeDelta.y;
        }
        if (typedData is FacebookButtonCellData)
        {
            return this.facebookButtonCellPrefab.GetComponent<RectTransform>().sizeDelta.y;
        }
        if (typedData is InformationLabelSettingCellData)
        {
            return this.informationLabelCellPrefab.GetComponent<RectTransform>().sizeDelta.y;
        }
        if (typedData is ButtonSettingCellData)
        {
            return this.buttonCellPrefab.GetComponent<RectTransform>().sizeDelta.y;
        }
        if (typedData is ToggleButtonSettingCellData)
        {
            return this.toggleButtonCellPrefab.GetComponent<RectTransform>().sizeDelta.y;
        }
        if (typedData is FacebookWebsiteCellData)
        {
            return this.facebookWebsitePrefab.GetComponent<RectTransform>().sizeDelta.y;
        }
        if (typedData is TwitterWebsiteCellData)
        {
            return this.twitterWebsitePrefab.GetComponent<RectTransform>().sizeDelta.y;
        }
        throw new MissingComponentException(string.Format("SettingsTableViewHandler is missing a visual reference for type {0}", typedData.GetType()));
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return this.dataSet.Count;
    }
    #endregion

    private List<BaseSettingCellData> CreateCellDataFromSettings()
    {
        // Built first and kept in a field for the poll. Its initial state is on when the player
        // has not opted out.
        gdprSettingData = new ToggleButtonSettingCellData("settings_gdproptout_title", gdprSprite, !GDPRHelper.OptedOut, this.OnToggleOptOutPressed, false);

        // The order of this list is the order of the rows on screen.
        var mySettingsDataSet = new List<BaseSettingCellData>
        {
            new UserNameSettingCellData(),
            new LanguageSettingDropDownCellData(true),
            new ToggleButtonSettingCellData( "settings_sfx_title", sfxSprite, PlayerAudioSettingsApplier.SoundEnabled, this.OnToggleSFXPressed, false),
            new ToggleButtonSettingCellData( "settings_music_title", musicSprite, PlayerAudioSettingsApplier.MusicEnabled, this.OnToggleMusicPressed, false),
            new FacebookButtonCellData(),
            new InformationLabelSettingCellData("settings_userid_title", PlayerProfile.Instance.UID.ToString()),
            new InformationLabelSettingCellData("settings_appversion_title", "1.1.29290"),
            new TwitterWebsiteCellData(),
            new FacebookWebsiteCellData(),
            gdprSettingData,
            new ButtonSettingCellData("settings_unityanalyticsprivacy_title", this.UnityAnalyticsOpenDataPrivacyUrl, false),
            new ButtonSettingCellData("settings_privacypolicy_title", this.OnPrivacyPolicyPressed, false),
            new ButtonSettingCellData("settings_help_title", this.OnHelpPressed, !DeviceHelper.IsEmailAvailable())
        };

        return mySettingsDataSet;
    }

    void OnToggleOptOutPressed(Action<bool> onPressHandled)
    {
        // opted_out is the state after the flip. The callback receives its negation, which is the
        // toggle's on state, so opting out reports false.
        bool opted_out = !GDPRHelper.OptedOut;
        GDPRHelper.OptOut(opted_out);
        onPressHandled(!opted_out);
    }

    void OnToggleSFXPressed(Action<bool> onPressHandled)
    {
        // Flips the stored setting and reports the new value back to the cell.
        PlayerAudioSettingsApplier.SoundEnabled = !PlayerAudioSettingsApplier.SoundEnabled;
        onPressHandled(PlayerAudioSettingsApplier.SoundEnabled);
    }

    void OnToggleMusicPressed(Action<bool> onPressHandled)
    {
        PlayerAudioSettingsApplier.MusicEnabled = !PlayerAudioSettingsApplier.MusicEnabled;
        onPressHandled(PlayerAudioSettingsApplier.MusicEnabled);
    }

    void OnPrivacyPolicyPressed()
    {
        GDPRUtil.OpenPrivacyPolicy();
    }

    void OnTermsOfUsePressed()
    {
        GDPRUtil.OpenTermsOfUse();
    }

    void OnHelpPressed()
    {
        // Sends only where the device can send email. Entries 0 to 2 of the help strings are
        // passed in order, so that array needs at least three entries.
        if (!DeviceHelper.IsEmailAvailable())
        {
            return;
        }
        var helpEmailStrings = DataManager.SettingsModel.GetHelpEmailStrings();
        DeviceHelper.SendEmail(helpEmailStrings[0], helpEmailStrings[1], helpEmailStrings[2]);
    }

    #region ping

    /// <summary>
    /// Formats the code as its enum number followed by its name in parentheses.
    /// </summary>
    string RegionCodeString { get { return ((int)code) + " (" + code.ToString() + ")"; } }

    void OnRegionCodeUpdated()
    {
        // Updates only the first information row whose title key matches, then stops. If no row
        // matches, only the refresh happens.
        for (int dataIt = 0; dataIt < this.dataSet.Count; ++dataIt)
        {
            InformationLabelSettingCellData data = this.dataSet[dataIt] as InformationLabelSettingCellData;
            if (data == null)
            {
                continue;
            }
            if (data.titleKey == region_title_key)
            {
                data.value = RegionCodeString;
                break;
            }
        }
        scroller.RefreshActiveCellViews();
    }
    #endregion
    
    #region Unity Analytics Openning Data Privacy Url
    /// <summary>
    /// The fetching flag blocks repeat requests while one is pending. The opened flag records that
    /// the privacy URL was opened, so the opt-out status is fetched again when focus returns.
    /// </summary>
    private bool unityAnalyticsGDPRURLFetching;
    private bool unityAnalyticsGDPRURLOpened;

    void OnApplicationFocus(bool hasFocus)
    {
        // The flag is cleared before fetching, so only the first return of focus after opening the
        // page triggers a status fetch.
        if (hasFocus)
        {
            if (unityAnalyticsGDPRURLOpened)
            {
                unityAnalyticsGDPRURLOpened = false;
                DataPrivacy.FetchOptOutStatus(null);
            }
        }
    }

    void UnityAnalyticsOpenDataPrivacyUrl()
    {
        // Taps are ignored while a fetch is pending.
        if (unityAnalyticsGDPRURLFetching)
        {
            return;
        }
        unityAnalyticsGDPRURLFetching = true;
        UnityEngine.Analytics.DataPrivacy.FetchPrivacyUrl(UnityAnalyticsFetchURLSuccess, UnityAnalyticsFetchURLFailed);
    }

    void UnityAnalyticsFetchURLSuccess(string url)
    {
        Debug.Log(string.Format("UnityAnalytics Received data privacy URL: {0}", url));
        // Both outcomes clear the fetching flag so the button works again. Only success sets the
        // opened flag.
        unityAnalyticsGDPRURLFetching = false;
        unityAnalyticsGDPRURLOpened = true;
        Application.OpenURL(url);
    }

    void UnityAnalyticsFetchURLFailed(string reason)
    {
        unityAnalyticsGDPRURLFetching = false;
        Debug.LogError(string.Format("UnityAnalytics Failed to get data privacy url: {0}", reason));
    }
    #endregion
}
