/*
 * Runs the character-select screen, which has two tabs: classes and gear. Awake builds the
 * gear-slot view and wires up the tab bar. OnViewEnabled and OnViewDisabled add and remove
 * listeners for the selected class, spurs and class cards, and each of those listeners rebuilds
 * the gear slots from the selected class's card data. Clicking gear in the grid enters selection
 * mode: the slots and the detail view move under a separate container and the grid is hidden.
 * Tapping a slot then asks CharacterCards to place the gear there, and a success leaves selection
 * mode. During the tutorial, tab changes are blocked and the listed UI is disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using FENRIREX;
using UnityEngine.UI;
using UnityEngine.EventSystems;
    
public class CharacterSelectViewController : TSViewController
{
	[Header("Prefabs")]
	[SerializeField] private GearSlotsView gearSlotsPrefab;

	[Header("Views")]
	[SerializeField] private ClassesGridViewHandler classesTableView;
	[SerializeField] private GearSelectViewHandler gearsTableView;
	[SerializeField] private GearSelectDetailsView gearSelectDetailsView;

    [Header("Tab Bar")]
    [SerializeField] private TabBarMenuHandler tabBarMenu;
    [SerializeField] private GameObject[] tabBarContainers;

	[Header("Sorting")]
    [SerializeField] private Text filterText;

    [Header("Other")]
    [SerializeField] private RectTransform gearSlotsParent;
    [SerializeField] private RectTransform gearGridParent;
    [SerializeField] private GameObject gridContainer;
    [SerializeField] private RectTransform gearSelectionActiveParent;
    [SerializeField] private CurrentClassSelection currentClassView;

    [SerializeField] private UIBehaviour[] uiToDisableDuringTutorial;

    /// <summary>
    /// Button IDs equal CharacterSelectTabType values, and OnTabSelect uses the ID as an index into
    /// tabBarContainers, so the containers must be ordered classes at 0 and gear at 1.
    /// </summary>
    private TabBarButtonData[] tabBarButtons = new TabBarButtonData[]
	{
		new TabBarButtonData((int)CharacterSelectTabType.Classes, "CLASSES"),
		new TabBarButtonData((int)CharacterSelectTabType.Gear, "GEAR"),
	};
	
	private enum CharacterSelectTabType
	{
		Classes = 0,
		Gear
	}
	
	private GearSlotsView gearSlotsInstance;
	/// <summary>
	/// Holds the gear being placed; it is null outside selection mode, and slot taps are ignored
	/// while it is null.
	/// </summary>
	private GearIdentifier? activeGearSelecting;

	#region MonoBehaviour

	private void Awake()
	{
		// The slot view is created once per controller, and its two event handlers are removed
		// again in OnDestroy.
		gearSlotsInstance = Instantiate(gearSlotsPrefab, gearSlotsParent);
		gearSlotsInstance.OnGearSlotCellSelect += OnGearSlotCellSelect;
		gearSlotsInstance.OnGearSlotCellRemove += OnGearSlotCellRemove;

        // Starting at index 1 hides every container except the first, which is then shown to match
        // the initial tab, tabBarButtons[0] (classes).
        for (int i = 1; i < tabBarContainers.Length; i++)
        {
            GUIUtil.SetActive(tabBarContainers[i], false);
        }

        GUIUtil.SetActive(tabBarContainers[0], true);

        tabBarMenu.SetAndReloadTabs(tabBarButtons, tabBarButtons[0]);
        tabBarMenu.onTabBarSelectionChanged += OnTabSelect;
    }

    void Start()
    {
        gearsTableView.OnGearClicked += OnGridGearCellClicked;
    }

	private void OnDestroy()
	{
		if(gearsTableView != null)
		{
			gearsTableView.OnGearClicked -= OnGridGearCellClicked;
		}

		if(gearSlotsInstance != null)
		{
			gearSlotsInstance.OnGearSlotCellSelect -= OnGearSlotCellSelect;
			gearSlotsInstance.OnGearSlotCellRemove -= OnGearSlotCellRemove;
		}

        // The Exists checks skip singletons that are already gone at teardown; removing a handler
        // that was never added with -= has no effect, so repeating OnViewDisabled's removals here
        // is harmless.
        if (MetaGame.Exists)
        {
            MetaGame.CharacterCards.LeaderClassSelected.onValueChange -= OnSelectedClassUpdated;
            MetaGame.CharacterCards.OnClassCardsUpdated -= OnClassCardsUpdated;
        }
        if (PlayerProfile.Exists)
        {
            PlayerProfile.Instance.Spurs.onValueChange -= OnSpursUpdated;
        }
        TutorialStepMessenger.onTutorialStepStarted -= OnTutorialStepStarted;
    }

    #endregion

    #region TSViewController

    /// <summary>
    /// The slots and class view are refreshed before the listeners are added, so the screen shows
    /// current data even if no change event follows.
    /// </summary>
    public override void OnViewEnabled()
	{
        UpdateGearSlotsView();

        currentClassView.SetDataAndRefresh(SelectedClass);

        // Each listener added here must be removed in OnViewDisabled; otherwise enabling the view
        // again would add the handlers a second time.
        MetaGame.CharacterCards.LeaderClassSelected.onValueChange += OnSelectedClassUpdated;
        PlayerProfile.Instance.Spurs.onValueChange += OnSpursUpdated;
        MetaGame.CharacterCards.OnClassCardsUpdated += OnClassCardsUpdated;

        TutorialStepMessenger.onTutorialStepStarted += OnTutorialStepStarted;
    }

	public override void OnViewDisabled()
	{
        // Leaving the view first exits selection mode, so the slots and detail view go back to
        // their normal parents.
        DisableSelectionMode();
        MetaGame.CharacterCards.LeaderClassSelected.onValueChange -= OnSelectedClassUpdated;
        PlayerProfile.Instance.Spurs.onValueChange -= OnSpursUpdated;
        MetaGame.CharacterCards.OnClassCardsUpdated -= OnClassCardsUpdated;

        TutorialStepMessenger.onTutorialStepStarted -= OnTutorialStepStarted;
    }

    public override void ViewDidAppear(bool animated)
    {
        ReloadTableView();

        // The tutorial state is checked again each time the view appears: while it is on, the
        // listed UI elements are disabled and tab input is blocked.
        bool isInTutorial = TutorialStepMessenger.IsInTutorial;
        foreach(UIBehaviour UIElement in uiToDisableDuringTutorial)
        {
            UIElement.enabled = !isInTutorial;
        }

        tabBarMenu.BlockTabChangeFromInput(isInTutorial);
    }

    private void OnTutorialStepStarted(TutorialStep step)
    {
        // For a character-reveal step, if the class to reveal is already unlocked, the tutorial
        // moves to its next step at once.
        if (step.stepType == StepType.WaitForCharacterReveal)
        {
            PlayerClassIdentifier charToReveal = DataManager.TutorialStepsModel.GetCharacterRevealData(step.tutorialStepsIdentifier);

            PlayerCardsData classCardData = MetaGame.CharacterCards.GetCardData(charToReveal);
            if (classCardData != null && classCardData.isUnlocked)
            {
                Singleton<TutorialStepMessenger>.Instance.NextStep();
            }
        }
    }

    #endregion

    private void OnSelectedClassUpdated(CharacterCardsFNModel source, PlayerClassIdentifier oldValue, PlayerClassIdentifier newValue)
	{
        UpdateGearSlotsView();

        currentClassView.SetDataAndRefresh(SelectedClass);

        // Keeps the grid highlight in step when the selected class is changed somewhere else.
        classesTableView.SelectClassCell(newValue);
    }

    private void OnSpursUpdated(PlayerProfile source, long oldValue, long newValue)
    {
        UpdateGearSlotsView();

        currentClassView.Refresh();
    }

    private void OnClassCardsUpdated()
    {
        UpdateGearSlotsView();

        currentClassView.Refresh();

        ReloadTableView();
    }

    /// <summary>
    /// Only the active tab's grid is reloaded. The single filter label is then set from that grid,
    /// and the gear grid also scrolls back to the top.
    /// </summary>
    private void ReloadTableView()
    {
        // Class Tab
        if(tabBarMenu.SelectedID == (int)CharacterSelectTabType.Classes)
        {
            classesTableView.Reload();
            classesTableView.SelectClassCell(SelectedClass);

            SetFilterText(classesTableView.GetCurrentFilterText());
        }
        // Gear Tab
        else if(tabBarMenu.SelectedID == (int)CharacterSelectTabType.Gear)
        {
            gearsTableView.Reload();
            gearsTableView.MoveToTop();

            SetFilterText(gearsTableView.GetCurrentFilterText());
        }
    }

	private void SetFilterText(string text)
	{
        GUIUtil.SetTextLocalization(filterText, text);
	}

	/// <summary>
	/// Reached from OnGridGearCellClicked. The slots switch to MenuSelection mode, both views move
	/// under gearSelectionActiveParent, and the grid is hidden until DisableSelectionMode undoes
	/// this.
	/// </summary>
	public void EnableSelectionMode(GearIdentifier identifier)
	{
		activeGearSelecting = identifier;		

        GUIUtil.SetActive(gearSelectionActiveParent.gameObject, true);

		gearSlotsInstance.transform.SetParent(gearSelectionActiveParent);
		gearSelectDetailsView.transform.SetParent(gearSelectionActiveParent);

		gearSlotsInstance.UpdateSlotViewMode(GearSlotViewMode.MenuSelection);
		gearSelectDetailsView.Show(identifier);

		GUIUtil.SetActive(gridContainer, false);
	}

	/// <summary>
	/// Called from OnViewDisabled, Back and successful slot changes, possibly when no selection is
	/// active; the details view is only hidden if it is showing.
	/// </summary>
	public void DisableSelectionMode()
	{
		activeGearSelecting = null;

		GUIUtil.SetActive(gridContainer, true);

		if (gearSelectDetailsView.IsShowing)
		{
			gearSelectDetailsView.Hide();
		}

		gearSlotsInstance.UpdateSlotViewMode(GearSlotViewMode.MenuNormal);

		gearSelectDetailsView.transform.SetParent(gearGridParent);
		gearSlotsInstance.transform.SetParent(gearSlotsParent);

		GUIUtil.SetActive(gearSelectionActiveParent.gameObject, false);
	}
	
	private void OnGearSlotCellSelect(int slotIndex)
	{
		if (!activeGearSelecting.HasValue) { return; }
		Debug.Log("selecting " + activeGearSelecting + " at slot " + slotIndex);
		// Selection mode is left only on success, so a refused placement keeps the player choosing
		// a slot for the same gear.
		bool didSelectSuccess = MetaGame.CharacterCards.TrySelectGearAtSlot(SelectedClass, activeGearSelecting.Value, slotIndex);
		if (didSelectSuccess)
		{
			DisableSelectionMode();
		}
	}

	private void OnGearSlotCellRemove(int slotIndex)
	{
		Debug.Log("removing at slot " + slotIndex);
		// Clearing a slot means selecting GearIdentifier.None there. This works without an
		// active selection.
		bool didSelectSuccess = MetaGame.CharacterCards.TrySelectGearAtSlot(SelectedClass, GearIdentifier.None, slotIndex);
		if (didSelectSuccess)
		{
			DisableSelectionMode();
		}
	}
	
	private void UpdateGearSlotsView()
	{
        // Builds one DynamicGearData per entry of the selected class's gearSelection, keeping the
        // slot order.
        GearIdentifier[] slotGear = MetaGame.CharacterCards.GetCardData(SelectedClass).gearSelection;
        CardRarityIdentifier slotRarity = MetaGame.CharacterCards.GetCurrentRarity(SelectedClass);
        List<DynamicGearData> slotGearData = new List<DynamicGearData>(slotGear.Length);
        foreach (GearIdentifier gearIdentifier in slotGear)
        {
            slotGearData.Add(new DynamicGearData(gearIdentifier));
        }

        gearSlotsInstance.GenerateSlotView(GearSlotViewMode.MenuNormal, 5, SelectedClass, slotRarity, slotGearData);
	}

	private void OnGridGearCellClicked(GearIdentifier identifier)
    {
        EnableSelectionMode(identifier);
	}

    #region Button Calls

    public void OnPressPromote()
    {
        if(!MenuGUIManager.Exists)
        {
            return;
        }

        // If the current tutorial step waits on a button, pressing promote advances it before the
        // popup opens.
        if(Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetIsButton(null) == true)
        {
            Singleton<TutorialStepMessenger>.Instance.NextStep();
        }

        // Promotes the class highlighted in the classes grid, which ReloadTableView and
        // OnSelectedClassUpdated keep matched to SelectedClass.
        MenuGUIManager.Instance.ShowPromotionPopup(classesTableView.GetSelectedCell().data.classIdentifier);
    }

    public void OnPressToggleSortMethod()
    {
        if (tabBarMenu.SelectedID == (int)CharacterSelectTabType.Classes)
        {
            classesTableView.ToggleSortMethod();
            SetFilterText(classesTableView.GetCurrentFilterText());
        }
        else if (tabBarMenu.SelectedID == (int)CharacterSelectTabType.Gear)
        {
            gearsTableView.ToggleSortMethod();
            SetFilterText(gearsTableView.GetCurrentFilterText());
        }
    }

    private void OnTabSelect(int id)
    {
        // During the tutorial a tab change does nothing at all, including the analytics call and
        // the container switch.
        if (TutorialStepMessenger.IsInTutorial) { return; }

        MetaAnalytics.SetUIScreen(SelectedTabName);

        for (int i = 0; i < tabBarContainers.Length; i++)
        {
            // Shows only the container whose index equals the tab ID; for example, ID 1 hides
            // container 0 and shows container 1.
            GUIUtil.SetActive(tabBarContainers[i], i == id);
        }

        ReloadTableView();
    }
    #endregion

    public override void Back()
	{
		DisableSelectionMode();
	}


    #region Properties

    private PlayerClassIdentifier SelectedClass
	{
		get
		{
			// Falls back to Bandit when MetaGame does not exist, so callers always get a class.
			if (!MetaGame.Exists) { return PlayerClassIdentifier.Bandit; }
			return MetaGame.CharacterCards.LeaderClassSelected.value;
		}
	}
	
	public string SelectedTabName
	{
        get
        {
            // A missing tab menu and an unknown tab ID both report "classes".
            if (tabBarMenu != null)
            {
                if (tabBarMenu.SelectedID == (int)CharacterSelectTabType.Classes)
                {
                    return "classes";
                }
                else if (tabBarMenu.SelectedID == (int)CharacterSelectTabType.Gear)
                {
                    return "gear";
                }
            }

            return "classes";
        }
    }

    #endregion
}
