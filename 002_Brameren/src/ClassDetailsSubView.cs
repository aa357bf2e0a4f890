/*
 * Displays the class currently being previewed: its gear slots, its stats and a class summary,
 * next to a grid of gear that can be equipped. Clicking gear in the grid enters selection mode,
 * which stores that gear and moves the slots and details view under a separate container. Tapping
 * a slot then asks CharacterCards to place the gear there, and selection mode ends if that
 * succeeds. Handlers on MetaGame, PlayerProfile and tutorial events are added in OnViewEnabled and
 * removed both in OnViewDisabled and in OnDestroy, with Exists checks so removal still works when
 * those singletons are already gone.
 */
using FENRIREX;
using UnityEngine;
using UnityEngine.EventSystems;
using IdentifierExtensions;

public class ClassDetailsSubView : TSViewController
{
	[SerializeField]
	[Header("Prefabs")]
	private GearSlotsView gearSlotsPrefab;

	[SerializeField]
	[Header("Views")]
	private GearSelectViewHandler gearsTableView;

	[SerializeField]
	private GearSelectDetailsView gearSelectDetailsView;

	[SerializeField]
	private PreviewingClassStatsView classStatsView;

	[SerializeField]
	[Header("Other")]
	private RectTransform gearSlotsParent;

	[SerializeField]
	private RectTransform gearGridParent;

	[SerializeField]
	private GameObject gridContainer;

	[SerializeField]
	private RectTransform gearSelectionActiveParent;

	[SerializeField]
	private CurrentClassSelection currentClassView;

	[SerializeField]
	private RectTransform tooltipCharacterLocation;

	/// <summary>
	/// Turned off while a tutorial step runs and back on when steps end; also set from IsInTutorial
	/// each time the view appears.
	/// </summary>
	[SerializeField]
	private UIBehaviour[] uiToDisableDuringTutorial;

	/// <summary>
	/// The single slots instance for this view's lifetime; its parent switches between
	/// gearSlotsParent and gearSelectionActiveParent as selection mode toggles.
	/// </summary>
	private GearSlotsView gearSlotsInstance;

	/// <summary>
	/// Gear picked from the grid and waiting for a slot; null outside selection mode, which is what
	/// IsShowingGearView tests.
	/// </summary>
	private GearIdentifier? activeGearSelecting;

	private const string CLASS_TOOLTIP_TITLE = "{0} - {1}";

	/// <summary>
	/// The three key formats take the lowercased class identifier, so an identifier "Knight" gives
	/// "class_knight_name", "class_knight_weaponname" and "class_knight_description".
	/// </summary>
	private const string CLASS_NAME_KEY = "class_{0}_name";

	private const string CLASS_WEAPON_KEY = "class_{0}_weaponname";

	private const string CLASS_TOOLTIP_KEY = "class_{0}_description";

	public bool IsShowing { get; private set; }

	public bool IsShowingGearView => activeGearSelecting.HasValue;

	private void Awake()
	{
		gearSlotsInstance = Object.Instantiate(gearSlotsPrefab, gearSlotsParent);
		gearSlotsInstance.OnGearSlotCellSelect += OnGearSlotCellSelect;
		gearSlotsInstance.OnGearSlotCellRemove += OnGearSlotCellRemove;
	}

	private void Start()
	{
		gearsTableView.OnGearClicked += OnGridGearCellClicked;
	}

	private void OnDestroy()
	{
		// Unity's overloaded null check skips components that are already destroyed during
		// teardown.
		if (gearsTableView != null)
		{
			gearsTableView.OnGearClicked -= OnGridGearCellClicked;
		}
		if (gearSlotsInstance != null)
		{
			gearSlotsInstance.OnGearSlotCellSelect -= OnGearSlotCellSelect;
			gearSlotsInstance.OnGearSlotCellRemove -= OnGearSlotCellRemove;
		}
		if (SingleSceneSingleton<MetaGame>.Exists)
		{
			MetaGame.CharacterCards.LeaderClassSelected.onValueChange -= OnSelectedClassUpdated;
			MetaGame.CharacterCards.OnClassCardsUpdated -= OnClassCardsUpdated;
		}
		if (SingleSceneSingleton<PlayerProfile>.Exists)
		{
			SingleSceneSingleton<PlayerProfile>.Instance.Spurs.onValueChange -= OnSpursUpdated;
		}
		TutorialStepMessenger.onTutorialStepStarted -= OnTutorialStepStarted;
		TutorialStepMessenger.onTutorialStepsEnded -= OnTutorialStepEnded;
	}

	public override void OnViewEnabled()
	{
		// Refreshes from current data before subscribing, so the view starts correct and only
		// later changes arrive through the handlers.
		UpdateGearSlotsView();
		currentClassView.SetDataAndRefresh(PreviewingClass);
		classStatsView.Refresh();
		MetaGame.CharacterCards.LeaderClassSelected.onValueChange += OnSelectedClassUpdated;
		SingleSceneSingleton<PlayerProfile>.Instance.Spurs.onValueChange += OnSpursUpdated;
		MetaGame.CharacterCards.OnClassCardsUpdated += OnClassCardsUpdated;
		TutorialStepMessenger.onTutorialStepStarted += OnTutorialStepStarted;
		TutorialStepMessenger.onTutorialStepsEnded += OnTutorialStepEnded;
	}

	public override void OnViewDisabled()
	{
		DisableSelectionMode();
		if (SingleSceneSingleton<MetaGame>.Exists)
		{
			MetaGame.CharacterCards.LeaderClassSelected.onValueChange -= OnSelectedClassUpdated;
			MetaGame.CharacterCards.OnClassCardsUpdated -= OnClassCardsUpdated;
		}
		if (SingleSceneSingleton<PlayerProfile>.Exists)
		{
			SingleSceneSingleton<PlayerProfile>.Instance.Spurs.onValueChange -= OnSpursUpdated;
		}
		TutorialStepMessenger.onTutorialStepStarted -= OnTutorialStepStarted;
		TutorialStepMessenger.onTutorialStepsEnded -= OnTutorialStepEnded;
	}

	public override void ViewWillAppear(bool animated)
	{
		IsShowing = true;
	}

	public override void ViewDidAppear(bool animated)
	{
		ReloadTableView();
		// Read when the view appears because a tutorial may already be running; the step events
		// only report changes after subscription.
		bool inTutorial = TutorialStepMessenger.IsInTutorial;
		foreach (UIBehaviour behaviour in uiToDisableDuringTutorial)
		{
			behaviour.enabled = !inTutorial;
		}
	}

	public override void ViewWillDisappear(bool animated)
	{
		IsShowing = false;
	}

	private void OnTutorialStepEnded()
	{
		foreach (UIBehaviour behaviour in uiToDisableDuringTutorial)
		{
			behaviour.enabled = true;
		}
	}

	private void OnTutorialStepStarted(TutorialStep step)
	{
		// If the class a WaitForCharacterReveal step waits on is already unlocked, the step is
		// advanced at once instead of waiting; the listed behaviours are still disabled
		// afterwards.
		if (step.stepType == StepType.WaitForCharacterReveal)
		{
			PlayerClassIdentifier characterRevealData = DataManager.TutorialStepsModel.GetCharacterRevealData(step.tutorialStepsIdentifier);
			PlayerCardsData cardData = MetaGame.CharacterCards.GetCardData(characterRevealData);
			if (cardData != null && cardData.isUnlocked)
			{
				Singleton<TutorialStepMessenger>.Instance.NextStep();
			}
		}
		foreach (UIBehaviour behaviour in uiToDisableDuringTutorial)
		{
			behaviour.enabled = false;
		}
	}

	private void OnSelectedClassUpdated(CharacterCardsFNModel source, PlayerClassIdentifier oldValue, PlayerClassIdentifier newValue)
	{
		UpdateGearSlotsView();
		currentClassView.SetDataAndRefresh(PreviewingClass);
		classStatsView.Refresh();
	}

	/// <summary>
	/// Refreshes slots and the class view but not the stats view.
	/// </summary>
	private void OnSpursUpdated(PlayerProfile source, long oldValue, long newValue)
	{
		UpdateGearSlotsView();
		currentClassView.Refresh();
	}

	/// <summary>
	/// Reloads the gear table too, unlike the other change handlers.
	/// </summary>
	private void OnClassCardsUpdated()
	{
		UpdateGearSlotsView();
		currentClassView.Refresh();
		classStatsView.Refresh();
		ReloadTableView();
	}

	private void ReloadTableView()
	{
		MetaGame.Gears.OnGearSeen();
		gearsTableView.Reload();
		gearsTableView.MoveToTop();
	}

	public void EnableSelectionMode(GearIdentifier identifier)
	{
		// Set first so IsShowingGearView is already true when slot taps arrive.
		activeGearSelecting = identifier;
		GUIUtil.SetActive(gearSelectionActiveParent.gameObject, true);
		gearSlotsInstance.transform.SetParent(gearSelectionActiveParent);
		gearSelectDetailsView.transform.SetParent(gearSelectionActiveParent);
		gearSlotsInstance.UpdateSlotViewMode(GearSlotViewMode.MenuSelection);
		gearSelectDetailsView.Show(identifier);
		GUIUtil.SetActive(gridContainer, false);
	}

	public void DisableSelectionMode()
	{
		// Also runs when selection mode is not active, as from OnViewDisabled; it then just
		// restores the normal layout.
		activeGearSelecting = null;
		GUIUtil.SetActive(gridContainer, true);
		// Hide is called only when the details view reports it is showing.
		if (gearSelectDetailsView.IsShowing)
		{
			gearSelectDetailsView.Hide();
		}
		gearSlotsInstance.UpdateSlotViewMode(GearSlotViewMode.MenuNormal);
		gearSelectDetailsView.transform.SetParent(gearGridParent);
		gearSlotsInstance.transform.SetParent(gearSlotsParent);
		GUIUtil.SetActive(gearSelectionActiveParent.gameObject, false);
	}

	public void OnPress_CharacterTooltip()
	{
		PlayerClassIdentifier classId = MetaGame.CharacterCards.PreviewingClass.value;
		string nameKey = string.Format(CLASS_NAME_KEY, classId.GetIdentifier().ToLowerInvariant());
		string weaponKey = string.Format(CLASS_WEAPON_KEY, classId.GetIdentifier().ToLowerInvariant());
		string descriptionKey = string.Format(CLASS_TOOLTIP_KEY, classId.GetIdentifier().ToLowerInvariant());
		string className = TSLocalization.GetTranslation(nameKey, false, true);
		string weaponName = TSLocalization.GetTranslation(weaponKey, false, true);
		string description = TSLocalization.GetTranslation(descriptionKey, false, true);
		// The title joins the two translations as "class name - weapon name"; the description
		// becomes the tooltip body.
		string title = string.Format(CLASS_TOOLTIP_TITLE, className, weaponName);
		UITooltip.Show(tooltipCharacterLocation, title, description, TooltipLocation.bottom);
	}

	private void OnGearSlotCellSelect(int slotIndex)
	{
		// Slot taps outside selection mode are ignored; if placement fails, selection mode stays
		// on so another slot can be tried.
		if (IsShowingGearView)
		{
			Debug.Log("selecting " + activeGearSelecting + " at slot " + slotIndex);
			bool selected = MetaGame.CharacterCards.TrySelectGearAtSlot(PreviewingClass, activeGearSelecting.Value, slotIndex);
			if (selected)
			{
				DisableSelectionMode();
			}
		}
	}

	private void OnGearSlotCellRemove(int slotIndex)
	{
		Debug.Log("removing at slot " + slotIndex);
		// None in a slot clears it.
		bool removed = MetaGame.CharacterCards.TrySelectGearAtSlot(PreviewingClass, GearIdentifier.None, slotIndex);
		// Leaves selection mode after a successful removal, whether or not a gear was being
		// selected.
		if (removed)
		{
			DisableSelectionMode();
		}
	}

	private void UpdateGearSlotsView()
	{
		// Builds one DynamicGearData per gearSelection entry, in array order, and passes them with
		// a fixed slot count of 5 and the class's current rarity.
		GearIdentifier[] gearSelection = MetaGame.CharacterCards.GetCardData(PreviewingClass).gearSelection;
		CardRarityIdentifier currentRarity = MetaGame.CharacterCards.GetCurrentRarity(PreviewingClass);
		System.Collections.Generic.List<DynamicGearData> gearData = new System.Collections.Generic.List<DynamicGearData>(gearSelection.Length);
		foreach (GearIdentifier gear in gearSelection)
		{
			gearData.Add(new DynamicGearData(gear));
		}
		gearSlotsInstance.GenerateSlotView(GearSlotViewMode.MenuNormal, 5, PreviewingClass, currentRarity, gearData);
	}

	private void OnGridGearCellClicked(GearIdentifier identifier)
	{
		EnableSelectionMode(identifier);
	}

	public void OnPressPromote()
	{
		// IsShowing is true from ViewWillAppear to ViewWillDisappear, so presses while the view is
		// leaving are ignored.
		if (IsShowing)
		{
			// When TryGetStepInfo_GetIsButton(null) returns true, the tutorial advances before the
			// promotion popup opens.
			if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetIsButton(null))
			{
				Singleton<TutorialStepMessenger>.Instance.NextStep();
			}
			SingleSceneSingleton<MenuGUIManager>.Instance.ShowPromotionPopup(PreviewingClass);
		}
	}

	public void OnPressChoose()
	{
		if (IsShowing)
		{
			// Team choose mode is enabled for the previewed class before the details view is
			// hidden.
			SingleSceneSingleton<MenuGUIManager>.Instance.EnableTeamChooseMode(PreviewingClass);
			SingleSceneSingleton<MenuGUIManager>.Instance.HideClassDetails();
		}
	}

	public override void Back()
	{
		if (!IsShowing)
		{
			return;
		}
		// The first Back leaves selection mode; a Back with no gear being selected hides the class
		// details.
		if (IsShowingGearView)
		{
			DisableSelectionMode();
		}
		else if (SingleSceneSingleton<MenuGUIManager>.Exists)
		{
			SingleSceneSingleton<MenuGUIManager>.Instance.HideClassDetails();
		}
	}

	/// <summary>
	/// Read live on every access rather than cached, so each handler sees the class previewed at
	/// that moment.
	/// </summary>
	private PlayerClassIdentifier PreviewingClass
	{
		get
		{
			// Returns None rather than throwing when MetaGame is gone, e.g. during teardown.
			if (!SingleSceneSingleton<MetaGame>.Exists)
			{
				return PlayerClassIdentifier.None;
			}
			return MetaGame.CharacterCards.PreviewingClass.value;
		}
	}
}
