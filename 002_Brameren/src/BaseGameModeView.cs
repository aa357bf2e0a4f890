/*
 * Provides the shared base for one swipeable battle-mode screen and the banner it drives. A
 * subclass is given its battle type, creates its town sign lazily on Init, receives the shared
 * battle button through SetButtonReference, and is shown or hidden through SetViewState, which
 * toggles the button and town sign and then hands off to SetViewStateSub. Each protected Banner
 * helper picks one banner layout and then applies a color read from settings, falling back to
 * white. The banner holds three mutually exclusive layouts and caches the last color so repeated
 * tinting is skipped.
 */
using System;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Container for all objects that are present for each game mode.
/// Main purpose is to define the banner, the battle menu button and multiplier buttons
/// </summary>
public abstract class BaseGameModeView : TSViewController
{
    [Header("Banner")]
    [SerializeField]
    private BattleGameModeBanner banner;

    [Header("Town Sign")]
    [SerializeField]
    private BaseTownSign townSignPrefab;
    [SerializeField]
    private RectTransform townSignParent;

    /// <summary>
    /// Stays null until Init runs; SetViewState relies on isInitialised so it does not touch this
    /// earlier.
    /// </summary>
    protected BaseTownSign townSignInstance;

    private bool isInitialised;

    public BattleType BattleType { get; private set; }
    protected bool IsShowing { get; private set; }
    protected BaseBattleButton BattleButton { get; private set; }

    public void InitBattleType(BattleType battleType)
    {
        this.BattleType = battleType;
    }

    /// <summary>
    /// Lazy initialise when someone swipes over.
    /// </summary>
    public void Init()
    {
        // Repeated calls return here, so the town sign is created only once per view.
        if (this.isInitialised == true)
        {
            return;
        }

        this.isInitialised = true;

        this.townSignInstance = Instantiate(this.townSignPrefab, this.townSignParent);
        // Placing it first under the parent draws it behind its sibling UI; it stays hidden until
        // SetViewState enables it.
        this.townSignInstance.transform.SetAsFirstSibling();
        this.townSignInstance.gameObject.SetActive(false);
    }

    public void SetViewState(bool enabled)
    {
        // Views never initialised ignore show and hide requests. BattleButton is dereferenced
        // below, so SetButtonReference must have run before the first call after Init.
        if (this.isInitialised == false)
        {
            return;
        }

        this.IsShowing = enabled;

        GUIUtil.SetActive(this.BattleButton.gameObject, enabled);
        GUIUtil.SetActive(this.townSignInstance, enabled);

        // Subclasses add their own show and hide work here, after the shared button and town sign
        // are toggled.
        SetViewStateSub(enabled);
    }

    protected virtual void SetViewStateSub(bool enabled)
    {
    }

    public virtual void OnPressMultiplierbutton(int index)
    {
    }

    public void SetButtonReference(BaseBattleButton button)
    {
        this.BattleButton = button;
    }

    protected void BannerToFriendlyMatchText()
    {
        banner.SetBannerAsMain("FRIENDLY MATCH");
        Color color = Color.white;
        // The out argument is overwritten even when the lookup fails, so white is restored
        // explicitly as the fallback.
        if (!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.BattleBannerFriendlyMatchColor, out color))
        {
            color = Color.white;
        }
        banner.SetBannerColor(color);
    }

    protected void BannerToOnlyText(string bannerText)
    {
        banner.SetBannerAsMain(bannerText);
        Color color = Color.white;
        if (!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.BattleBannerNormalColor, out color))
        {
            color = Color.white;
        }
        banner.SetBannerColor(color);
    }

    protected void BannerToTimeLeft(string bannerText, float secondsLeft)
    {
        this.banner.SetBannerAsTimer(bannerText, secondsLeft);
        Color color = Color.white;
        if (!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.BattleBannerTimerNormalColor, out color))
        {
            color = Color.white;
        }
        banner.SetBannerColor(color);
    }

    protected void BannerToEnded(string bannerText, string endedText)
    {
        banner.SetBannerAsEnded(bannerText, endedText);
        Color color = Color.white;
        if (!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.BattleBannerTimerNormalColor, out color))
        {
            color = Color.white;
        }
        banner.SetBannerColor(color);
    }

    public abstract void UpdateView();
    public abstract void TryStartGame();
    public abstract void OnPressTownSign();
    public abstract void ShowTownRules();
}

[Serializable]
public class BattleGameModeBanner : MonoBehaviour
{
    [Serializable]
    public class BannerText
    {
        [SerializeField]
        private GameObject titleContainer;
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private FENRIREX.NicestOutline titleOutline;

        /// <summary>
        /// A null or empty key hides the whole container rather than showing a blank title, which
        /// is how the banner layouts clear the slots they do not use.
        /// </summary>
        public void Set(string mainTextKey)
        {
            bool show = !string.IsNullOrEmpty(mainTextKey);
            GUIUtil.SetActive(this.titleContainer, show);
            if (show)
            {
                GUIUtil.SetTextLocalization(this.titleText, mainTextKey);
            }
        }

        public void Color(Color color)
        {
            // Only the first outline entry is recolored; a missing outline or an empty outline
            // list leaves the text untouched.
            if (this.titleOutline == null || this.titleOutline.Outlines.Count == 0)
            {
                return;
            }
            this.titleOutline.Outlines[0].ColorNew = color;
        }
    }

    [Header("Only Title")]
    [SerializeField]
    private BannerText mainTitle;

    [Header("Title + Large Text")]
    [SerializeField]
    private BannerText largeTextTitle;
    [SerializeField]
    private BannerText bottomLargeText;

    [Header("Title + Time Left")]
    [SerializeField]
    private BannerText timeLeftTitle;
    [SerializeField]
    private BannerText bottomTimeLeftText;
    [SerializeField]
    private BannerText bottomTimeLeftValue;
    [SerializeField]
    private TSEffectsGroup bottomTimeLeftColorAnimate;

    [Header("All Colored images")]
    [SerializeField]
    private Image[] coloredBackgroundImages;

    /// <summary>
    /// Null until the first SetBannerColor call, so the first color is applied whatever its value.
    /// </summary>
    private Color? cachedColor = null;

    public void SetBannerAsMain(string mainTextKey)
    {
        // Shows only the plain title and clears the large-text and timer slots by passing null.
        mainTitle.Set(mainTextKey);

        largeTextTitle.Set(null);
        bottomLargeText.Set(null);

        timeLeftTitle.Set(null);
        bottomTimeLeftText.Set(null);
        bottomTimeLeftValue.Set(null);
    }

    public void SetBannerAsTimer(string mainTextKey, float timeLeft)
    {
        timeLeftTitle.Set(mainTextKey);
        bottomTimeLeftText.Set("TIME LEFT:");

        // display Time left
        string timeLeftStr = TimeToStringUtil.SecondsToStringDynamic(timeLeft, true);
        bottomTimeLeftValue.Set(timeLeftStr);

        // change color if time is near to end
        float endDelay = float.MaxValue;
        DataManager.SettingsModel.TryGetValue(SettingsIdentifier.BattleBannerTimerEndingSeconds, out endDelay);
        // Below the configured ending threshold the timer animation runs; the IsPlaying check
        // keeps repeated calls with fresh times from restarting it. At or above it, the animation
        // is stopped and rewound so it starts from the beginning next time.
        if (timeLeft < endDelay)
        {
            if (!bottomTimeLeftColorAnimate.IsPlaying)
            {
                bottomTimeLeftColorAnimate.Play(true);
            }
        }
        else
        {
            bottomTimeLeftColorAnimate.ForceStopManual();
            bottomTimeLeftColorAnimate.ResetToStart();
        }

        mainTitle.Set(null);
        largeTextTitle.Set(null);
        bottomLargeText.Set(null);
    }

    public void SetBannerAsEnded(string mainTextKey, string endedTextKey)
    {
        // assign banner texts
        largeTextTitle.Set(mainTextKey);
        bottomLargeText.Set(endedTextKey);
        
        // unassign others
        mainTitle.Set(null);
        timeLeftTitle.Set(null);
        bottomTimeLeftText.Set(null);
        bottomTimeLeftValue.Set(null);
    }

    public void SetBannerColor(Color color)
    {
        // Repeating the same color returns early, skipping the outline and image updates.
        if (this.cachedColor.HasValue && this.cachedColor.Value == color) {
            return;
        }
        this.cachedColor = color;

        this.mainTitle.Color(color);
        this.largeTextTitle.Color(color);
        this.bottomLargeText.Color(color);
        this.timeLeftTitle.Color(color);
        this.bottomTimeLeftText.Color(color);
        this.bottomTimeLeftValue.Color(color);

        foreach (Image img in this.coloredBackgroundImages)
        {
            GUIUtil.SetImageColor(img, color);
        }
    }
}
