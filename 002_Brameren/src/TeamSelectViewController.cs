/*
 * Controls the team-select screen, which moves among three states: the class grid, a choose-class
 * mode entered from a class cell, and a class details subview that hides the team container. A
 * non-null activeClassSelecting marks choose-class mode, and the enable and disable methods return
 * early when already in the requested state. Pressing a team slot in that mode assigns the
 * previewed class to the slot; otherwise it plays the slot's hit reaction and previews its class.
 * The controller also toggles the 3D camera through TeamSelectManager and disables chosen UI
 * during tutorial steps.
 */
using FENRIREX;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class TeamSelectViewController : TSViewController
{
    [Header("Views")]
    [SerializeField]
    private ClassesGridViewHandler classesTableView;
    [SerializeField]
    private ChooseClassView chooseClassView;
    [SerializeField]
    private ClassDetailsSubView classDetailsSubView;
    [SerializeField]
    private GameObject teamSelectContainer;
    [SerializeField]
    private GameObject gridContainer;
    [SerializeField]
    private CanvasGroup classSelect3DButtonOverlay;
    [SerializeField]
    private UIBehaviour[] uiToDisableDuringTutorial;

    private PlayerClassIdentifier? activeClassSelecting = null;

    private void OnEnable()
    {
        MetaGame.CharacterCards.PreviewingClass.onValueChange += OnPreviewingClassUpdated;
        SingleSceneSingleton<PlayerProfile>.Instance.Spurs.onValueChange += OnSpursUpdated;
        MetaGame.CharacterCards.OnClassCardsUpdated += OnClassCardsUpdated;
        TutorialStepMessenger.onTutorialStepStarted += OnTutorialStepStarted;
        TutorialStepMessenger.onTutorialStepsEnded += OnTutorialStepEnded;
    }

    private void OnDisable()
    {
        DisableSelectionMode();
        HideClassDetails(true);

        if (MetaGame.Exists)
        {
            MetaGame.CharacterCards.PreviewingClass.onValueChange -= OnPreviewingClassUpdated;
            MetaGame.CharacterCards.OnClassCardsUpdated -= OnClassCardsUpdated;
        }

        if(SingleSceneSingleton<PlayerProfile>.Exists)
            SingleSceneSingleton<PlayerProfile>.Instance.Spurs.onValueChange -= OnSpursUpdated;

        // Tutorial events are static and are always removed, unlike the MetaGame and profile
        // handlers, which are removed only while those objects exist.
        TutorialStepMessenger.onTutorialStepStarted -= OnTutorialStepStarted;
        TutorialStepMessenger.onTutorialStepsEnded -= OnTutorialStepEnded;
    }

    public override void ViewWillAppear(bool animated)
    {
        TeamSelectManager.SetCameraState(true);
    }

    public override void ViewDidDisappear(bool animated)
    {
        // Leaving the screen turns off the 3D camera and closes choose-class mode and the details
        // view, even a gear view inside it.
        TeamSelectManager.SetCameraState(false);

        DisableSelectionMode();
        HideClassDetails(true);
    }

    public override void ViewDidAppear(bool animated)
    {
        ReloadTableView();


        // The tutorial flag is read again on each appearance, while the step events only handle
        // changes that happen while this controller is enabled.
        bool isInTutorial = TutorialStepMessenger.IsInTutorial;

        foreach(var ui in uiToDisableDuringTutorial)
        {
            ui.enabled = !isInTutorial;
        }
    }

    private void OnTutorialStepEnded()
    {
        foreach (var ui in uiToDisableDuringTutorial)
        {
            ui.enabled = true;
        }
    }

    private void OnTutorialStepStarted(TutorialStep step)
    {
        // If the character this reveal step waits for is already unlocked, the step is advanced at
        // once.
        if (step.stepType == StepType.WaitForCharacterReveal)
        {
            var classId = DataManager.TutorialStepsModel.GetCharacterRevealData(step.tutorialStepsIdentifier);
            var cardData = MetaGame.CharacterCards.GetCardData(classId);
            if (cardData != null && cardData.isUnlocked)
            {
                Singleton<TutorialStepMessenger>.Instance.NextStep();
            }
        }

        // Every started step disables the listed UI, and only the end of all steps enables it
        // again.
        foreach(var ui in uiToDisableDuringTutorial)
        {
            ui.enabled = false;
        }
    }

    private void OnPreviewingClassUpdated(CharacterCardsFNModel source, 
        PlayerClassIdentifier oldValue, PlayerClassIdentifier newValue)
    {
        classesTableView.PreviewClassCell(newValue);
    }

    private void OnSpursUpdated(PlayerProfile source, long oldValue, long newValue)
    {
        
    }

    private void OnClassCardsUpdated()
    {
        ReloadTableView();
    }

    private void ReloadTableView()
    {
        classesTableView.Reload();

        //if we are seeing either of the other two views, its okay.
        if(classDetailsSubView.IsShowing || chooseClassView.IsShowing) return;

        // Outside the details and choose views, a reload returns the grid preview to the leader
        // class.
        classesTableView.PreviewClassCell(SelectedLeaderClass);
    }

    public void EnableSelectionMode(PlayerClassIdentifier identifier)
    {
        // Entering choose-class mode again while already in it is ignored, so the first class
        // stays until DisableSelectionMode runs.
        if (activeClassSelecting != null)
            return;

        HideClassDetails(true);
        MetaAnalytics.SetUIScreen("choosing");

        activeClassSelecting = identifier;
        // The 3D button overlay is fully opaque in choose-class mode and set to 0.01 on leaving
        // it.
        classSelect3DButtonOverlay.alpha = 1;
        chooseClassView.Show(identifier);

        GUIUtil.SetActive(gridContainer, false);

        TeamSelectManager.Instance.SetChoosingState(true);
    }

    public void DisableSelectionMode()
    {
        if (activeClassSelecting == null)
            return;

        MetaAnalytics.SetUIScreen("teamselect");

        activeClassSelecting = null;

        GUIUtil.SetActive(gridContainer, true);

        TeamSelectManager.Instance.SetChoosingState(false);
        if (chooseClassView != null && chooseClassView.IsShowing)
        {
            chooseClassView.Hide();
        }

        this.classSelect3DButtonOverlay.alpha = 0.01f;
    }

    public void OnPressTeamSlot(int teamIndex)
    {
        if (activeClassSelecting != null)
        {
            Debug.Log("selecting " + activeClassSelecting + " at index " + teamIndex);

            AudioController.Play("SfxClassSelect");

            // When the tutorial messenger reports the current step as a button step, this press
            // advances it.
            if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetIsButton())
            {
                Singleton<TutorialStepMessenger>.Instance.NextStep();
            }

            // The class assigned is the one currently previewed, not activeClassSelecting. The
            // mode ends only when TrySelectClass returns true; otherwise it stays open for another
            // slot press.
            var previewingClass = MetaGame.CharacterCards.PreviewingClass.value;

            var replaced = MetaGame.CharacterCards.TrySelectClass(
                previewingClass, teamIndex);

            if (replaced)
            {
                DisableSelectionMode();
            }

        }
        else
        {
            // An empty slot previews None in the grid.
            TeamSelectManager.Instance.OnPressedTeamSlot(teamIndex);

            var classAtIndex = MetaGame.CharacterCards.TeamSelected[teamIndex];

            classesTableView.PreviewClassCell(classAtIndex);
        }
    }

    private void OnClassCellChooseClicked(PlayerClassIdentifier identifier)
    {
        EnableSelectionMode(identifier);
    }

    public void ShowClassDetails(PlayerClassIdentifier identifier)
    {
        if (classDetailsSubView.IsShowing)
            return;

        DisableSelectionMode();

        GUIUtil.SetActive(teamSelectContainer, false);

        MetaAnalytics.SetUIScreen("classdetails");

        // The subview's appear callbacks surround its activation in lifecycle order, and
        // HideClassDetails mirrors them on the way out.
        classDetailsSubView.ViewWillAppear(false);
        classDetailsSubView.gameObject.SetActive(true);
        classDetailsSubView.OnViewEnabled();
        classDetailsSubView.ViewDidAppear(false);
    }

    public void HideClassDetails(bool hideEvenIfShowingGear)
    {
        if (!classDetailsSubView.IsShowing)
            return;

        // With hideEvenIfShowingGear false and the gear view open, only the gear view steps back
        // and the details stay open, so Back leaves one level at a time.
        if (!hideEvenIfShowingGear && classDetailsSubView.IsShowingGearView)
        {
            classDetailsSubView.Back();
            return;
        }

        GUIUtil.SetActive(teamSelectContainer, true);

        MetaAnalytics.SetUIScreen("teamselect");

        classDetailsSubView.ViewWillDisappear(false);
        classDetailsSubView.gameObject.SetActive(false);
        classDetailsSubView.OnViewDisabled();
        classDetailsSubView.ViewDidDisappear(false);
    }

    public override void Back()
    {
        if (classDetailsSubView.IsShowing || activeClassSelecting != null)
        {
            DisableSelectionMode();
            HideClassDetails(false);
        }
        else
        {
            // With nothing nested open, Back asks the menu manager to quit the game.
            MenuGUIManager.Instance.RequestQuitGame();
        }
    }


    private PlayerClassIdentifier SelectedLeaderClass
    {
        get
        {
            if (!MetaGame.Exists)
            {
                // Without MetaGame there is no leader to read, so None is returned.
                return PlayerClassIdentifier.None;
            }
            return MetaGame.CharacterCards.LeaderClassSelected.value;
        }
    }
}
