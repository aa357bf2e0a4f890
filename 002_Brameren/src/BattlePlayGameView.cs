/*
 * Builds and drives the battle menu's swipeable screens: index 0 is the ranked view and each shown
 * game event gets the next index, so event list entry i is view i+1. Swipes, tab taps and changes
 * to the player's town tier, gold, level or leader class all funnel into OnTownSignSelect, which
 * hides the previous view, shows the new one with its matching shared battle button, saves the
 * selection and refreshes the arrow buttons. Event data updates rebuild every screen and tab.
 * Start, rules and multiplier presses forward to whichever view is active.
 */
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class BattlePlayGameView : MonoBehaviour
{
    [SerializeField]
    private SwipeableMainScrollerView swipeView;
    [SerializeField]
    private Transform swipeViewParent;
    [SerializeField]
    private TabBarMenuHandler tabBarMenu;
    [SerializeField]
    private GameObject rankedGameModeViewPrefab;
    [SerializeField]
    private GameObject eventGameModeViewPrefab;
    [SerializeField]
    private EventBattleButton eventBattleButton;
    [SerializeField]
    private RankedBattleButton rankedBattleButton;
    [Header("Left Right Buttons")]
    [SerializeField]
    private Button leftButton;
    [SerializeField]
    private Button rightButton;
    [SerializeField]
    private GameObject eventIndicatorForLeftButton;
    [SerializeField]
    private GameObject eventIndicatorForRightButton;

    private List<DisplayGameEventData> displayGameEventDataSet = new List<DisplayGameEventData>();
    private bool isScrollerInitialised;
    /// <summary>
    /// Index into the swipe view's screens; shared by every handler and kept below the screen count
    /// when events are rebuilt.
    /// </summary>
    private int activeViewIndex;

    private void Start()
    {
        this.swipeView.OnScreenSelected += this.OnScreenSelected;
        this.tabBarMenu.onTabBarSelectionChanged += this.OnTabSelected;

        // The saved selection is read as a number and cast through short to an event identifier.
        GameEventIdentifier lastBattleViewIndex = (GameEventIdentifier)(short)SingleSceneSingleton<PlayerProfile>.Instance.BattleViewIndexSelected.value;

        // The flag must be set before OnEventDataUpdated, which returns early without it, and
        // before the saved screen is restored.
        isScrollerInitialised = true;
        OnEventDataUpdated();
        TryLoadLastActiveSwipeScreen(lastBattleViewIndex);
    }

    private void OnEnable()
    {
        MetaGame.GameEvents.OnEventDataUpdated += this.OnEventDataUpdated;
        if (SingleSceneSingleton<PlayerProfile>.Exists)
        {
            SingleSceneSingleton<PlayerProfile>.Instance.TownTierSelected.onValueChange += this.OnTownTierSelectedChanged;
            SingleSceneSingleton<PlayerProfile>.Instance.Gold.onValueChange += OnGoldValueChanged;
            SingleSceneSingleton<PlayerProfile>.Instance.Level.onValueChange += OnLevelValueChanged;
        }
        if (SingleSceneSingleton<MetaGame>.Exists)
        {
            MetaGame.CharacterCards.LeaderClassSelected.onValueChange += OnClassSelectedValueChanged;
        }

        // Unity calls OnEnable before Start, so on the first enable the screens do not exist yet;
        // on later enables the selection is recomputed from the saved index and applied to both
        // the swipe view and the tabs.
        if (isScrollerInitialised)
        {
            this.activeViewIndex = CheckViewIndex();
            this.swipeView.SelectScreen(this.activeViewIndex);
            this.tabBarMenu.Select(this.activeViewIndex);
        }
    }

    private bool TryLoadLastActiveSwipeScreen(GameEventIdentifier serverBattleViewIndex)
    {
        if (TutorialStepMessenger.IsInTutorial)
        {
            return false;
        }

        //Show last selected panel by user. Ignore if it is ranked
        if (System.Enum.IsDefined(typeof(GameEventIdentifier), serverBattleViewIndex) == false)
        {
            // A saved value that is not a defined event identifier leaves the default screen in
            // place.
            return false;
        }

        // Example: if the saved event is second in the list, index is 1 and screen 2 is selected.
        int index = this.displayGameEventDataSet.IndexOf(i => i.id == serverBattleViewIndex);
        if (index == -1) //Some events are no longer available. Ignore.
        {
            return false;
        }

        //Ignore event data index 0 (Ranked), becasue display index is index-1. This way we get events only.
        this.swipeView.SelectScreen(index + 1); //To skip battle index 0 (Ranked)
        this.swipeView.SnapToTargetIndex();

        return true;
    }

    private void OnDisable()
    {
        if (MetaGame.GameEvents != null)
        {
            MetaGame.GameEvents.OnEventDataUpdated -= this.OnEventDataUpdated;
        }

        if (SingleSceneSingleton<PlayerProfile>.Exists)
        {
            SingleSceneSingleton<PlayerProfile>.Instance.TownTierSelected.onValueChange -= this.OnTownTierSelectedChanged;
            SingleSceneSingleton<PlayerProfile>.Instance.Gold.onValueChange -= OnGoldValueChanged;
            SingleSceneSingleton<PlayerProfile>.Instance.Level.onValueChange -= OnLevelValueChanged;
        }
        if (SingleSceneSingleton<MetaGame>.Exists)
        {
            MetaGame.CharacterCards.LeaderClassSelected.onValueChange -= OnClassSelectedValueChanged;
        }

    }

    private void OnTownTierSelectedChanged(PlayerProfile source, TownTiersIdentifier oldValue, TownTiersIdentifier newValue)
    {
        // Each profile or class change re-runs selection on the current index, hiding and
        // re-showing the same view so it refreshes.
        OnTownSignSelect(activeViewIndex);
    }

    private void OnGoldValueChanged(PlayerProfile source, long oldValue, long newValue)
    {
        OnTownSignSelect(activeViewIndex);
    }

    private void OnLevelValueChanged(PlayerProfile source, int oldValue, int newValue)
    {
        OnTownSignSelect(activeViewIndex);
    }

    private void OnClassSelectedValueChanged(CharacterCardsFNModel source, PlayerClassIdentifier oldValue, PlayerClassIdentifier newValue)
    {
        OnTownSignSelect(activeViewIndex);
    }

    private void OnDestroy()
    {
        if (this.isScrollerInitialised)
        {
            if (this.swipeView != null)
            {
                this.swipeView.OnScreenSelected -= this.OnScreenSelected;
            }
            if (this.tabBarMenu != null)
            {
                this.tabBarMenu.onTabBarSelectionChanged -= this.OnTabSelected;
            }
        }
    }

    public void ForceToWeeklyEvent()
    {
        List<TSViewController> vcs = swipeView.GetVCs();
        // Picks the first event-mode view; if none exists the current screen is kept.
        int weeklyViewIndex = vcs.IndexOf(i => i is EventPlayGameModeView);
        if (weeklyViewIndex == -1)
        {
            return;
        }

        this.swipeView.SelectScreen(weeklyViewIndex);
    }

    private BaseGameModeView GetGameModeViewByIndex(int viewIndex)
    {
        if (isScrollerInitialised == false)
        {
            return null;
        }

        List<TSViewController> vcs = swipeView.GetVCs();
        // Returns null before the screens are built or for an index outside them.
        if (viewIndex < 0 || viewIndex >= vcs.Count)
        {
            return null;
        }

        //Get View.
        BaseGameModeView view = (BaseGameModeView)vcs[viewIndex];
        return view;
    }

    private void OnEventDataUpdated()
    {
        if (isScrollerInitialised == false)
        {
            return;
        }

        // Every call instantiates a fresh set of views and hands them to GenerateView with the
        // current index. One ranked screen plus one per event: three events give four screens.
        this.displayGameEventDataSet = MetaGame.GameEvents.GetGameEventsToShow();
        int totalCount = 1 + this.displayGameEventDataSet.Count;

        List<TSViewController> screenViews = new List<TSViewController>(totalCount);
        // One tab entry per screen, each carrying its own index, so tabs and screens share
        // numbering.
        BattleTabBarButtonData[] battleTabBarButtonData = new BattleTabBarButtonData[totalCount];
        int index = 0;

        //Ranked Play
        BaseGameModeView rankedPlayGameMode = InstantiateGameModeViewContainer(this.rankedGameModeViewPrefab, this.swipeViewParent);
        rankedPlayGameMode.InitBattleType(BattleType.Ranked);
        screenViews.Add(rankedPlayGameMode);
        battleTabBarButtonData[index] = new BattleTabBarButtonData(index);
        index++;

        //Events
        foreach (DisplayGameEventData displayEventData in this.displayGameEventDataSet)
        {
            BaseGameModeView eventPlayGameMode = InstantiateGameModeViewContainer(this.eventGameModeViewPrefab, this.swipeViewParent);
            eventPlayGameMode.InitBattleType(displayEventData.battleType);
            screenViews.Add(eventPlayGameMode);

            battleTabBarButtonData[index] = new BattleTabBarButtonData(index);
            index++;
        }

        if (this.activeViewIndex >= totalCount)
        {
            this.activeViewIndex = totalCount - 1;
        }
        this.swipeView.GenerateView(screenViews, this.activeViewIndex);
        // activeViewIndex was brought below totalCount above, so the array access holds when the
        // event list shrinks.
        this.tabBarMenu.SetAndReloadTabs(battleTabBarButtonData, battleTabBarButtonData[this.activeViewIndex]); //Tab also needs to know an active active

        OnTownSignSelect(activeViewIndex);
    }

    private BaseGameModeView InstantiateGameModeViewContainer(GameObject prefab, Transform parent)
    {
        GameObject container = Instantiate(prefab, parent);
        // The game mode component sits on the first child of the instantiated prefab.
        return container.transform.GetChild(0).GetComponent<BaseGameModeView>();
    }

    private BattleType? CheckShouldTeaseGameMode()
    {
        return null;
    }

    private int CheckViewIndex()
    {
        // FindIndex returns -1 when the saved event is not shown, making viewIndex 0, which fails
        // the check below and falls back to ranked. Example: two events with the saved one second
        // gives 1 + 1 = 2.
        int viewIndex = 1 + displayGameEventDataSet.FindIndex(ge => ge.id == (GameEventIdentifier)(short)SingleSceneSingleton<PlayerProfile>.Instance.BattleViewIndexSelected.value);
        BattleType? teaseGameMode = CheckShouldTeaseGameMode();
        if (teaseGameMode != null)
        {
            viewIndex = 1 + displayGameEventDataSet.FindIndex(ge => ge.battleType == teaseGameMode.GetValueOrDefault() && teaseGameMode.HasValue);
        }

        // Only values from 1 to the event count pass; 0 goes through the ranked return.
        bool isValid = viewIndex > 0 && viewIndex < 1 + displayGameEventDataSet.Count;
        if (isValid)
        {
            return viewIndex;
        }

        return 0; //Ranked Battle
    }

    /// <summary>
    /// When user slides to another tab manually.
    /// </summary>
    private void OnScreenSelected(int id)
    {
        tabBarMenu.Select(id);
        // Swipes keep the tab bar in step; OnTabSelected does the reverse for taps.
        OnTownSignSelect(id);
    }

    private void OnTabSelected(int tabIndex)
    {
        //When user click on tab manually
        swipeView.SelectScreen(tabIndex);
        OnTownSignSelect(tabIndex);
    }

    private void OnTownSignSelect(int newViewindex)
    {
        //Hide
        BaseGameModeView previousView = GetGameModeViewByIndex(activeViewIndex);
        // Hiding goes through SetViewState, which ignores views that were never initialised.
        if (previousView != null)
        {
            previousView.SetViewState(false);
        }

        //Show
        activeViewIndex = newViewindex;
        BaseGameModeView newView = GetGameModeViewByIndex(activeViewIndex);
        // Init must come before SetViewState, which does nothing on an uninitialised view.
        newView.Init(); //ensure initialised

        // Both shared buttons are hidden first so only the one for the new view's type is shown.
        GUIUtil.SetActive(this.rankedBattleButton, false);
        GUIUtil.SetActive(this.eventBattleButton, false);

        if (newView is RankedPlayGameModeView)
        {
            MetaAnalytics.SetUIScreen("battleRanked");

            GUIUtil.SetActive(this.rankedBattleButton, true);

            RankedPlayGameModeView rankedView = (RankedPlayGameModeView)newView;
            rankedView.SetButtonReference(this.rankedBattleButton);

            // just saving the fatc that don't go event mode. (legacy logic)
            SingleSceneSingleton<MetaGame>.Instance.SetSelectedBattleViewIndex(0);
        }
        else if (newView is EventPlayGameModeView)
        {
            MetaAnalytics.SetUIScreen("battleEvents");

            GUIUtil.SetActive(this.eventBattleButton, true);

            EventPlayGameModeView eventView = (EventPlayGameModeView)newView;
            eventView.SetButtonReference(this.eventBattleButton);

            // Example: view index 3 shows event list entry 2.
            DisplayGameEventData ge = displayGameEventDataSet[activeViewIndex - 1]; //-1 to make index of the ranked mode 0
            eventView.SetGameEvent(ge);

            MetaGame.Tutorial.TriggerOnDemandTutorial(TutorialChaptersIdentifier.ODWeeklyOutpost);

            //Save last event view used
            SingleSceneSingleton<MetaGame>.Instance.SetSelectedBattleViewIndex((short)eventView.GameEventIdentifier);
        }

        // The button reference is set above before SetViewState, which toggles that button.
        newView.UpdateView();
        newView.SetViewState(true);

        UpdateLeftRightButtons();
    }

    private void UpdateLeftRightButtons()
    {
        int viewIndex = activeViewIndex;
        int screenCount = displayGameEventDataSet.Count + 1;

        GUIUtil.SetActive(leftButton.gameObject, viewIndex != 0);
        // With ranked plus two events (count 3), left is hidden on screen 0 and right on screen 2.
        GUIUtil.SetActive(rightButton.gameObject, screenCount > 1 && viewIndex != screenCount - 1);

        // Finds the first event that has started and not ended; the indicators on the arrows point
        // toward its screen.
        int eventIndex = displayGameEventDataSet.FindIndex(e => e.TimeUntilStart < 0 && e.TimeUntilEnd > 0);
        if (eventIndex == -1)
        {
            GUIUtil.SetActive(eventIndicatorForLeftButton, false);
            GUIUtil.SetActive(eventIndicatorForRightButton, false);
        }
        else
        {
            eventIndex++; //+1 because of ranked battle view is 0th viewIndex.
            // Example: an active event at list index 1 is screen 2; from screen 0 only the right
            // indicator shows, from screen 3 only the left.
            GUIUtil.SetActive(eventIndicatorForLeftButton, viewIndex > eventIndex);
            GUIUtil.SetActive(eventIndicatorForRightButton, viewIndex < eventIndex);
        }
    }

    /// <summary>
    /// Start game.
    /// </summary>
    public void OnPressStartGame()
    {
        // Starting is ignored unless the menu manager exists and reports that root navigation is
        // allowed.
        if (!SingleSceneSingleton<MenuGUIManager>.Exists
            || !SingleSceneSingleton<MenuGUIManager>.Instance.CanNavigateInRoot())
        {
            return;
        }

        BaseGameModeView activeView = GetGameModeViewByIndex(activeViewIndex);
        activeView.TryStartGame();
    }

    /// <summary>
    /// City Rules button. Show rules popup.
    /// </summary>
    public void OnPressTownRules()
    {
        BaseGameModeView activeView = GetGameModeViewByIndex(activeViewIndex);
        activeView.ShowTownRules();
    }

    /// <summary>
    /// Increase or decrease multiplier.
    /// </summary>
    public void OnPressMultiplierbutton(int index)
    {
        BaseGameModeView activeView = GetGameModeViewByIndex(activeViewIndex);
        activeView.OnPressMultiplierbutton(index);
    }
}
