/*
 * Shows the local player's name, level, XP progress and three currency amounts, and keeps them in
 * step with the PlayerProfile singleton. When the view is enabled with auto-update on, it pulls
 * every value at once and subscribes to the profile's onValueChange events. Each handler passes
 * the new value to a Set*Amount method, which either writes the label directly or animates from
 * the cached current* value, depending on setMethod. The isSubscribedToEvents flag lets disable,
 * destroy and SetAutoUpdateValues call subscribe or unsubscribe without adding or removing a
 * handler twice. The buy buttons close popups and overlays and swipe to the town page, asking it
 * to open the bank for that currency.
 */
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

public class PlayerStatsViewController : TSViewController
{
    [SerializeField]
    private Image levelProgressBar;
    [SerializeField]
    private Text levelValueTextCollection;
    [SerializeField]
    private Text playerNameTextCollection;
    [SerializeField]
    private Text gangNameTextCollection;
    [SerializeField]
    private Text spursAmountTextCollection;
    [SerializeField]
    private Text starsAmountTextCollection;
    [SerializeField]
    private Text goldAmountTextCollection;

    [SerializeField]
    private ParticleToTarget goldParticleToTarget;
    [SerializeField]
    private ParticleToTarget starsParticleToTarget;
    [SerializeField]
    private ParticleToTarget spursParticleToTarget;
    [SerializeField]
    private ParticleToTarget xpParticleToTarget;

    [SerializeField]
    public TSEffectsGroup showEffectsGroup;
    [SerializeField]
    public TSEffectsGroup hideEffectsGroup;

    public TempFameView tempFameView;

    /// <summary>
    /// True between OnViewEnabled and OnViewDisabled, so SetAutoUpdateValues subscribes only while
    /// the view is enabled.
    /// </summary>
    private bool isEnabled = false;
    private bool isSubscribedToEvents = false;
    /// <summary>
    /// When false, the view neither subscribes to profile events nor refreshes itself on enable,
    /// and the labels change only through explicit UpdateValues calls.
    /// </summary>
    private bool autoUpdateValues = true;

    public enum SetMethod
    {
        Instant,
        Counting
    };

    /// <summary>
    /// Instant writes values straight to the labels; Counting animates from the cached current*
    /// value to the new one over countSetDuration seconds.
    /// </summary>
    private SetMethod setMethod = SetMethod.Instant;
    private const float countSetDuration = 0.4f;

    /// <summary>
    /// Last values drawn, used as the start point of Counting animations and of the XP bar fill.
    /// </summary>
    private int currentXP = 0;
    private int currentLevel = 0;
    private long currentGold = 0;
    private long currentStars = 0;
    private long currentSpurs = 0;

    public override void OnViewEnabled()
    {
        base.OnViewEnabled();

        this.isEnabled = true;

        if (autoUpdateValues)
        {
            UpdateValues(true);

            SubscribeToPlayerProfileEvents();
        }

        SetGangName("Gang name");
    }

    public override void OnViewDisabled()
    {
        base.OnViewDisabled();

        this.isEnabled = false;

        // Runs whatever autoUpdateValues is; the flag check inside makes it do nothing when no
        // handlers were attached.
        UnSubscribeFromPlayerProfileEvents();
    }

    void OnDestroy()
    {
        // Detaches the profile handlers if the object is destroyed without being disabled first.
        UnSubscribeFromPlayerProfileEvents();
    }

    void SubscribeToPlayerProfileEvents()
    {
        if (isSubscribedToEvents) return;

        // The flag is set even when no PlayerProfile exists yet, so later subscribe calls return
        // early until an unsubscribe clears it.
        isSubscribedToEvents = true;

        if (SingleSceneSingleton<PlayerProfile>.Exists)
        {
            SingleSceneSingleton<PlayerProfile>.Instance.XP.onValueChange += XP_onValueChange;
            SingleSceneSingleton<PlayerProfile>.Instance.Level.onValueChange += Level_onValueChange;
            SingleSceneSingleton<PlayerProfile>.Instance.Gold.onValueChange += Gold_onValueChange;
            SingleSceneSingleton<PlayerProfile>.Instance.Stars.onValueChange += Stars_onValueChange;
            SingleSceneSingleton<PlayerProfile>.Instance.Spurs.onValueChange += Spurs_onValueChange;

            SingleSceneSingleton<PlayerProfile>.Instance.Nick.onValueChange += Nick_onValueChange;
        }
    }

    void UnSubscribeFromPlayerProfileEvents()
    {
        if (!isSubscribedToEvents) return;

        isSubscribedToEvents = false;

        if (SingleSceneSingleton<PlayerProfile>.Exists)
        {
            SingleSceneSingleton<PlayerProfile>.Instance.XP.onValueChange -= XP_onValueChange;
            SingleSceneSingleton<PlayerProfile>.Instance.Level.onValueChange -= Level_onValueChange;
            SingleSceneSingleton<PlayerProfile>.Instance.Gold.onValueChange -= Gold_onValueChange;
            SingleSceneSingleton<PlayerProfile>.Instance.Stars.onValueChange -= Stars_onValueChange;
            SingleSceneSingleton<PlayerProfile>.Instance.Spurs.onValueChange -= Spurs_onValueChange;

            SingleSceneSingleton<PlayerProfile>.Instance.Nick.onValueChange -= Nick_onValueChange;
        }
    }

    public void UpdateValues(bool forceInstant = false)
    {
        SetPlayerName(SingleSceneSingleton<PlayerProfile>.Instance.Nick.value);

        // With forceInstant in Counting mode, copying the profile values into the caches first
        // means each animation below runs from the new value to itself, so nothing visibly counts.
        if (setMethod == SetMethod.Instant || forceInstant)
        {
            this.currentXP = SingleSceneSingleton<PlayerProfile>.Instance.XP.value;
            this.currentLevel = SingleSceneSingleton<PlayerProfile>.Instance.Level.value;
            this.currentGold = SingleSceneSingleton<PlayerProfile>.Instance.Gold.value;
            this.currentStars = SingleSceneSingleton<PlayerProfile>.Instance.Stars.value;
            this.currentSpurs = SingleSceneSingleton<PlayerProfile>.Instance.Spurs.value;
        }

        SetXPAmount(SingleSceneSingleton<PlayerProfile>.Instance.XP.value);
        SetLevelAmount(SingleSceneSingleton<PlayerProfile>.Instance.Level.value);
        SetGoldAmount(SingleSceneSingleton<PlayerProfile>.Instance.Gold.value);
        SetStarsAmount(SingleSceneSingleton<PlayerProfile>.Instance.Stars.value);
        SetSpursAmount(SingleSceneSingleton<PlayerProfile>.Instance.Spurs.value);
    }

    public void SetAutoUpdateValues(bool state, bool updateNow = false)
    {
        // A call with the current state does nothing, not even the updateNow refresh.
        if (autoUpdateValues == state) return;

        if (updateNow)
        {
            UpdateValues(true);
        }

        autoUpdateValues = state;

        // Turning auto-update on while the view is disabled only records the flag; the refresh and
        // subscribe then happen in the next OnViewEnabled.
        if (autoUpdateValues && isEnabled)
        {
            UpdateValues(true);

            SubscribeToPlayerProfileEvents();
        }
        else
        {
            // Reached when auto-update is turned off or the view is disabled.
            UnSubscribeFromPlayerProfileEvents();
        }
    }

    /// <summary>
    /// Takes effect on the next Set* call; labels already shown are not redrawn.
    /// </summary>
    public void ChangeSetMethod(SetMethod method)
    {
        setMethod = method;
    }

    public ParticleToTarget GetGoldParticleTarget()
    {
        return goldParticleToTarget;
    }

    public ParticleToTarget GetStarsParticleTarget()
    {
        return starsParticleToTarget;
    }

    public ParticleToTarget GetSpursParticleTarget()
    {
        return spursParticleToTarget;
    }

    public ParticleToTarget GetXPParticleTarget()
    {
        return xpParticleToTarget;
    }

    /// <summary>
    /// Unlike the other targets, this one is read from tempFameView when called, so tempFameView
    /// must be assigned.
    /// </summary>
    public ParticleToTarget GetFameParticleTarget()
    {
        return tempFameView.fameParticleToTarget;
    }

    /// <summary>
    /// Events whose old and new values match are skipped, so no redundant animation starts.
    /// </summary>
    void Level_onValueChange(PlayerProfile source, int oldValue, int newValue)
    {
        if (oldValue != newValue) SetLevelAmount(newValue);
    }

    void XP_onValueChange(PlayerProfile source, int oldValue, int newValue)
    {
        if (oldValue != newValue) SetXPAmount(newValue);
    }

    void Gold_onValueChange(PlayerProfile source, long oldValue, long newValue)
    {
        if (oldValue != newValue) SetGoldAmount(newValue);
    }

    void Stars_onValueChange(PlayerProfile source, long oldValue, long newValue)
    {
        if (oldValue != newValue) SetStarsAmount(newValue);
    }

    void Spurs_onValueChange(PlayerProfile source, long oldValue, long newValue)
    {
        if (oldValue != newValue) SetSpursAmount(newValue);
    }

    void Nick_onValueChange(PlayerProfile source, string oldValue, string newValue)
    {
        if (oldValue != newValue) SetPlayerName(newValue);
    }

    void SetLevelAmount(int toValue)
    {
        if (setMethod == SetMethod.Counting)
        {
            GUIUtil.PlayTextCountAnimation(levelValueTextCollection, currentLevel, toValue, countSetDuration, GUIUtil.ToNumberString);
        }
        else
        {
            GUIUtil.SetText(levelValueTextCollection, toValue.ToString());
        }

        // Cached after drawing, so the next Counting animation starts from the value shown now.
        currentLevel = toValue;
    }

    void SetXPAmount(int toValue)
    {
        // The bar shows progress toward the next level rather than raw XP, so both ends are
        // converted through DataManager.UserLevelModel before filling or animating.
        float currentProgress = DataManager.UserLevelModel.GetProgressForNextLevel(currentXP);
        float toProgress = DataManager.UserLevelModel.GetProgressForNextLevel(toValue);

        if (setMethod == SetMethod.Counting)
        {
            GUIUtil.PlayFillerAnimation(levelProgressBar, currentProgress, toProgress, countSetDuration);
        }
        else
        {
            GUIUtil.SetImageFillAmount(levelProgressBar, toProgress);
        }

        currentXP = toValue;
    }

    void SetGoldAmount(long toValue)
    {
        if (setMethod == SetMethod.Counting)
        {
            GUIUtil.PlayTextCountAnimation(goldAmountTextCollection, currentGold, toValue, countSetDuration, GUIUtil.ToNumberString);
        }
        else
        {
            GUIUtil.SetTextNumber(goldAmountTextCollection, toValue);
        }

        currentGold = toValue;
    }

    void SetStarsAmount(long toValue)
    {
        // While the label is inactive in the hierarchy, the number is written directly and no
        // animation starts, whatever setMethod is.
        if (!starsAmountTextCollection.gameObject.activeInHierarchy)
        {
            GUIUtil.SetTextNumber(starsAmountTextCollection, toValue);
            return;
        }

        if (setMethod == SetMethod.Counting)
        {
            GUIUtil.PlayTextCountAnimation(starsAmountTextCollection, currentStars, toValue, countSetDuration, GUIUtil.ToNumberString);
        }
        else
        {
            GUIUtil.SetTextNumber(starsAmountTextCollection, toValue);
        }

        currentStars = toValue;
    }

    void SetSpursAmount(long toValue)
    {
        // Same rule as for stars: an inactive spurs label gets the plain number at once.
        if (!spursAmountTextCollection.gameObject.activeInHierarchy)
        {
            GUIUtil.SetTextNumber(spursAmountTextCollection, toValue);
            return;
        }

        if (setMethod == SetMethod.Counting)
        {
            GUIUtil.PlayTextCountAnimation(spursAmountTextCollection, currentSpurs, toValue, countSetDuration, GUIUtil.ToNumberString);
        }
        else
        {
            GUIUtil.SetTextNumber(spursAmountTextCollection, toValue);
        }

        currentSpurs = toValue;
    }

    void SetPlayerName(string valueString)
    {
        GUIUtil.SetText(playerNameTextCollection, valueString);
    }

    void SetGangName(string valueString)
    {
        GUIUtil.SetText(gangNameTextCollection, valueString);
    }

    public void OnPressBuyGold()
    {
        // Needs both an active swipe controller and the menu manager; without either, the press is
        // ignored.
        if (SwipeController.activeController == null) return;

        if (!SingleSceneSingleton<MenuGUIManager>.Exists) return;

        TownViewController townViewController = SingleSceneSingleton<MenuGUIManager>.Instance.TownViewController;

        if (townViewController != null)
        {
            // Queues the bank jump for the next time the town view is enabled; the popups and the
            // overlay are closed next, and the swipe menu then moves to the town page.
            townViewController.JumpToBankOnEnable(BPCurrencyType.Gold);
        }

        SingleSceneSingleton<MenuGUIManager>.Instance.PopActiveMenuPopups();
        SingleSceneSingleton<MenuGUIManager>.Instance.PopOverlayingViewOnRoot(false);

        SwipeController.activeController.JumpToIndex(TownViewController.SWIPEMENU_TOWN_INDEX);
    }

    /// <summary>
    /// Same flow as OnPressBuyGold, with the bank opened on stars.
    /// </summary>
    public void OnPressBuyStars()
    {
        if (SwipeController.activeController == null) return;

        if (!SingleSceneSingleton<MenuGUIManager>.Exists) return;

        TownViewController townViewController = SingleSceneSingleton<MenuGUIManager>.Instance.TownViewController;

        if (townViewController != null)
        {
            townViewController.JumpToBankOnEnable(BPCurrencyType.Stars);
        }

        SingleSceneSingleton<MenuGUIManager>.Instance.PopActiveMenuPopups();
        SingleSceneSingleton<MenuGUIManager>.Instance.PopOverlayingViewOnRoot(false);

        SwipeController.activeController.JumpToIndex(TownViewController.SWIPEMENU_TOWN_INDEX);
    }
}
