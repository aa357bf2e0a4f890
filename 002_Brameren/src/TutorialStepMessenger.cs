/*
 * Runs the tutorial as a singleton. It loads a chapter from the saved tutorial state, starts that
 * chapter's first step, and follows the nextStep chain in the steps sheet until no next step
 * remains, then moves to the next chapter. Composite steps are expanded into their child steps, so
 * several steps can be active at once. Other code learns of progress through the static events. It
 * asks about the active steps through the TryGetStepInfo methods, which search the active steps by
 * type and read the matching data from TutorialStepsModel. While a chapter runs, back presses and
 * swiping are blocked through static settings, which are cleared again when the tutorial ends or
 * is stopped.
 */
using System;
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;

public class TutorialStepMessenger : Singleton<TutorialStepMessenger>
{
	public static event Action<TutorialChaptersIdentifier> onChapterCompleted;
	public static event Action<TutorialStep> onTutorialStepStarted;
	public static event Action onTutorialStepsEnded;

	public TutorialChaptersIdentifier CurrentChapter { get; private set; }
	/// <summary>
	/// Steps active right now. This is one plain step, or every plain step reached by expanding a
	/// composite step. It is cleared whenever the step changes.
	/// </summary>
	List<TutorialStep> currentSteps;
	/// <summary>
	/// Head of the step chain. For a composite step this stays the composite itself, so NextStep
	/// follows the composite record's nextStep and not a child's.
	/// </summary>
	TutorialStep currentStep;


	/// <summary>
	/// The list is created here, so methods that touch currentSteps rely on Awake having run first.
	/// </summary>
	void Awake()
	{
		currentSteps = new List<TutorialStep>();
	}

	/// <summary>
	/// Ends the tutorial at once without advancing. Listeners hear onTutorialStepsEnded while the
	/// steps are still listed, then all state is reset and the input blocks are lifted. No
	/// onChapterCompleted is raised on this path.
	/// </summary>
	public void ForceStopTutorial()
	{
		if (onTutorialStepsEnded != null)
		{
			onTutorialStepsEnded();
		}

		CurrentChapter = TutorialChaptersIdentifier.None;
		currentSteps.Clear();
		currentStep = null;

		TSBackPressHandler.BlockBackFunctionality = false;
		SwipeController.TutorialBlockSwiping = false;
	}


	/// <summary>
	/// Once the saved completed flag is set, the saved chapter is ignored and None is loaded
	/// instead, which lifts the input blocks and calls back at once.
	/// </summary>
	public void LoadFromSaveData(Action callback)
	{
		var completed = MetaGame.Tutorial.TutorialCompleted.value;
		if (completed)
		{
			LoadChapter(TutorialChaptersIdentifier.None, callback);
			return;
		}

		var chapter = MetaGame.Tutorial.TutorialChapter.value;
		LoadChapter(chapter, callback);
	}

	/// <summary>
	/// The running chapter is reported complete before CurrentChapter changes, so the event carries
	/// the old chapter, and nothing is reported when no chapter was running. Loading None ends the
	/// tutorial and calls back immediately. Any other chapter blocks input and leaves the rest to
	/// the callback given to MetaGame.Tutorial.StartChapter.
	/// </summary>
	public void LoadChapter(TutorialChaptersIdentifier chapterIdentifier, Action callback)
	{
		currentSteps.Clear();
		if (onChapterCompleted != null && CurrentChapter != TutorialChaptersIdentifier.None)
		{
			onChapterCompleted(CurrentChapter);
		}

		if (chapterIdentifier == TutorialChaptersIdentifier.None)
		{
			CurrentChapter = TutorialChaptersIdentifier.None;

			TSBackPressHandler.BlockBackFunctionality = false;
			SwipeController.TutorialBlockSwiping = false;

			if (callback != null)
			{
				callback();
			}

			return;
		}

		// The blocks are set before StartChapter is called, so they are already in place when its
		// callback starts the first step.
		TSBackPressHandler.BlockBackFunctionality = true;
		SwipeController.TutorialBlockSwiping = true;

		MetaGame.Tutorial.StartChapter(chapterIdentifier, () =>
		{
			// CurrentChapter is set before StartStep, so the analytics event sent there names the
			// new chapter.
			CurrentChapter = chapterIdentifier;
			// The first step comes from the chapters sheet. Later steps come from each step
			// record's nextStep link.
			currentStep = new TutorialStep(DataManager.TutorialChaptersModel.GetFirstStep(chapterIdentifier));
			StartStep(currentStep);

			if (callback != null)
			{
				callback();
			}
		});
	}

	/// <summary>
	/// Every call sends an analytics event, even for a composite step. A plain step is added to
	/// currentSteps and announced. A composite step is replaced by its children, each started
	/// recursively, so nested composites expand down to plain steps and only those are announced.
	/// Example: composite C listing A and B gives three analytics events and two
	/// onTutorialStepStarted calls.
	/// </summary>
	private void StartStep(TutorialStep tutorialStep)
	{
		MetaAnalytics.SendTutorialStepEvent(CurrentChapter, tutorialStep.tutorialStepsIdentifier);

		if (tutorialStep.stepType != StepType.CompositeStep)
		{
			currentSteps.Add(tutorialStep);
			if (onTutorialStepStarted != null)
			{
				onTutorialStepStarted(tutorialStep);
			}
		}
		else
		{
			var compositeSteps = DataManager.TutorialStepsModel.GetCompositeSteps(tutorialStep.tutorialStepsIdentifier);
			foreach (var step in compositeSteps)
			{
				StartStep(step);
			}
		}
	}

	/// <summary>
	/// Jumps to the given step instead of following nextStep. Passing None moves on to the next
	/// chapter, just as NextStep does at the end of a chain.
	/// </summary>
	public void ForceStep(TutorialStepsIdentifier stepIdentifier)
	{
		// Raised before the list is cleared, so listeners can still query the ending steps.
		if (onTutorialStepsEnded != null)
		{
			onTutorialStepsEnded();
		}

		currentStep = new TutorialStep(stepIdentifier);
		currentSteps.Clear();

		if (currentStep.tutorialStepsIdentifier != TutorialStepsIdentifier.None)
		{
			StartStep(currentStep);
		}
		else
		{
			LoadChapter(DataManager.TutorialChaptersModel.GetNextChapter(CurrentChapter), null);
		}
	}

	/// <summary>
	/// Ends the active steps and starts the one named by the current step's nextStep. When that is
	/// None the chapter is over and the next chapter is loaded. If the next chapter is also None,
	/// LoadChapter ends the tutorial and lifts the input blocks.
	/// </summary>
	public void NextStep()
	{
		// Raised before the list is cleared, so listeners can still query the ending steps through
		// the TryGetStepInfo methods.
		if (onTutorialStepsEnded != null)
		{
			onTutorialStepsEnded();
		}

		currentStep = new TutorialStep(DataManager.TutorialStepsModel.GetNextStep(currentStep.tutorialStepsIdentifier));
		currentSteps.Clear();

		if (currentStep.tutorialStepsIdentifier != TutorialStepsIdentifier.None)
		{
			StartStep(currentStep);
		}
		else
		{
			LoadChapter(DataManager.TutorialChaptersModel.GetNextChapter(CurrentChapter), null);
		}
	}

	/// <summary>
	/// Each TryGetStepInfo query looks only at the active steps and takes the first one of its
	/// type. If several active steps share a type, the one started earliest wins. On a miss the out
	/// value is left at its default.
	/// </summary>
	public bool TryGetStepInfo_CreateMapData(out CreateMapData createMapData)
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.CreateMap);
		if (tutorialStep == null)
		{
			createMapData = default(CreateMapData);
			return false;
		}

		createMapData = DataManager.TutorialStepsModel.GetCreateMapData(tutorialStep.tutorialStepsIdentifier);
		return true;
	}

	public bool TryGetStepInfo_GetPlayerSpawnData(out PlayerSpawnData playerSpawnData)
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.SpawnPlayer);
		if (tutorialStep == null)
		{
			playerSpawnData = default(PlayerSpawnData);
			return false;
		}

		playerSpawnData = DataManager.TutorialStepsModel.GetPlayerSpawnData(tutorialStep.tutorialStepsIdentifier);
		return true;
	}

	public bool TryGetStepInfo_GetObjectSpawnData(out ObjectSpawnData objectSpawnData)
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.SpawnObject);
		if (tutorialStep == null)
		{
			objectSpawnData = default(ObjectSpawnData);
			return false;
		}

		objectSpawnData = DataManager.TutorialStepsModel.GetObjectSpawnData(tutorialStep.tutorialStepsIdentifier);
		return true;
	}

	public bool TryGetStepInfo_GetTurnData(out TurnData turnData)
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.WaitForTurn);
		if (tutorialStep == null)
		{
			turnData = default(TurnData);
			return false;
		}

		turnData = DataManager.TutorialStepsModel.GetTurnData(tutorialStep.tutorialStepsIdentifier);
		return true;
	}

	public bool TryGetStepInfo_GetRoundData(out RoundData roundData)
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.WaitForRound);
		if (tutorialStep == null)
		{
			roundData = default(RoundData);
			return false;
		}

		roundData = DataManager.TutorialStepsModel.GetRoundData(tutorialStep.tutorialStepsIdentifier);
		return true;
	}

	/// <summary>
	/// Queries without an out value carry no data. They only report whether a step of their type is
	/// active.
	/// </summary>
	public bool TryGetStepInfo_GetMatchData()
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.WaitForMatch);
		if (tutorialStep == null)
		{
			return false;
		}

		return true;
	}

	public bool TryGetStepInfo_GetPhaseData(out PhaseData phaseData)
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.WaitForPhase);
		if (tutorialStep == null)
		{
			phaseData = default(PhaseData);
			return false;
		}

		phaseData = DataManager.TutorialStepsModel.GetPhaseData(tutorialStep.tutorialStepsIdentifier);
		return true;
	}

	public bool TryGetStepInfo_GetAdjustAmmoData(out AdjustAmmoData adjustAmmoData)
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.AdjustAmmo);
		if (tutorialStep == null)
		{
			adjustAmmoData = default(AdjustAmmoData);
			return false;
		}

		adjustAmmoData = DataManager.TutorialStepsModel.GetAdjustAmmoData(tutorialStep.tutorialStepsIdentifier);
		return true;
	}

	public bool TryGetStepInfo_GetIsTimerDisabled()
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.DisableTimer);
		if (tutorialStep == null)
		{
			return false;
		}

		return true;
	}

	public bool TryGetStepInfo_GetWaitBattleScene()
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.WaitForBattleView);
		if (tutorialStep == null)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// With no id, any active Button step matches. With an id, only a Button step whose record
	/// holds that id in its second data field matches. Example: id 'play' matches a Button step
	/// whose stepDataTwo is 'play' but not one whose stepDataTwo is 'shop'.
	/// </summary>
	public bool TryGetStepInfo_GetIsButton(string extraDataId = null)
	{
		for (var i = 0; i < currentSteps.Count; i++)
		{
			if (currentSteps[i].stepType != StepType.Button)
			{
				continue;
			}

			if (string.IsNullOrEmpty(extraDataId))
			{
				return true;
			}

			var buttonExtraDataId = DataManager.TutorialStepsModel.GetButtonExtraDataId(currentSteps[i].tutorialStepsIdentifier);
			if (buttonExtraDataId == extraDataId)
			{
				return true;
			}
		}

		return false;
	}

	public bool TryGetStepInfo_GetEnterName()
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.EnterName);
		if (tutorialStep == null)
		{
			return false;
		}

		return true;
	}

	public bool TryGetStepInfo_GetWaitForCharacterReveal()
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.WaitForCharacterReveal);
		if (tutorialStep == null)
		{
			return false;
		}

		return true;
	}

	public bool TryGetStepInfo_GetWaitForStrongbox()
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.WaitForStrongboxReveal);
		if (tutorialStep == null)
		{
			return false;
		}

		return true;
	}

	public bool TryGetStepInfo_GetWaitForPromote()
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.WaitForPromote);
		if (tutorialStep == null)
		{
			return false;
		}

		return true;
	}

	public bool TryGetStepInfo_GetMoveActionData(out MoveActionData moveActionData)
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.ForceMoveAction);
		if (tutorialStep == null)
		{
			moveActionData = default(MoveActionData);
			return false;
		}

		moveActionData = DataManager.TutorialStepsModel.GetMoveActionData(tutorialStep.tutorialStepsIdentifier);
		return true;
	}

	public bool TryGetStepInfo_GetShootActionData(out ShootActionData shootActionData)
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.ForceShootAction);
		if (tutorialStep == null)
		{
			shootActionData = default(ShootActionData);
			return false;
		}

		shootActionData = DataManager.TutorialStepsModel.GetShootActionData(tutorialStep.tutorialStepsIdentifier);
		return true;
	}

	public bool TryGetStepInfo_GetReloadActionData(out ReloadActionData reloadActionData)
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.ForceReloadAction);
		if (tutorialStep == null)
		{
			reloadActionData = default(ReloadActionData);
			return false;
		}

		reloadActionData = DataManager.TutorialStepsModel.GetReloadActionData(tutorialStep.tutorialStepsIdentifier);
		return true;
	}

	public bool TryGetStepInfo_GetChangeAIData(out ChangeAIData changeAIData)
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.ChangeAI);
		if (tutorialStep == null)
		{
			changeAIData = default(ChangeAIData);
			return false;
		}

		changeAIData = DataManager.TutorialStepsModel.GetChangeAIData(tutorialStep.tutorialStepsIdentifier);
		return true;
	}

	public bool TryGetStepInfo_DuststormDirection(out DuststormDirectionData duststormDirectionData)
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.DuststormDirection);
		if (tutorialStep == null)
		{
			duststormDirectionData = default(DuststormDirectionData);
			return false;
		}

		duststormDirectionData = DataManager.TutorialStepsModel.GetDuststormDirectionData(tutorialStep.tutorialStepsIdentifier);
		return true;
	}

	/// <summary>
	/// True while any one of three things holds: a chapter is set, steps are active, or the
	/// remembered step has a type other than None.
	/// </summary>
	public static bool IsInTutorial
	{
		get
		{
			return Instance.CurrentChapter != TutorialChaptersIdentifier.None || Instance.currentSteps.Count != 0 ||
					(Instance.currentStep != null && Instance.currentStep.stepType != StepType.None);
		}
	}

	/// <summary>
	/// Reports only that a Text step is active. The text data itself is read separately through
	/// TutorialStepsModel.GetTextData.
	/// </summary>
	public bool TryGetStepInfo_Text()
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.Text);
		if (tutorialStep == null)
		{
			return false;
		}

		return true;
	}

	public bool TryGetStepInfo_ConfirmAction()
	{
		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.ConfirmAction);
		if (tutorialStep == null)
		{
			return false;
		}

		return true;
	}

	public bool TryGetStepInfo_DisableAction()
	{

		var tutorialStep = currentSteps.Find(i => i.stepType == StepType.DisableAction);
		if (tutorialStep == null)
		{
			return false;
		}

		return true;
	}

    public bool TryGetStepInfo_WaitForResults()
    {
        var tutorialStep = currentSteps.Find(i => i.stepType == StepType.WaitForResults);
        if (tutorialStep == null)
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// Looks for StepType.WaitForStrongbox, which is a different type from the
    /// WaitForStrongboxReveal checked by TryGetStepInfo_GetWaitForStrongbox.
    /// </summary>
    public bool TryGetStepInfo_WaitForStrongboxResultsScreen()
    {
        var tutorialStep = currentSteps.Find(i => i.stepType == StepType.WaitForStrongbox);
        if (tutorialStep == null)
        {
            return false;
        }

        return true;
    }
}

/// <summary>
/// Pairs a step identifier with its step type. The type is looked up from the steps sheet once,
/// when the step is built.
/// </summary>
public class TutorialStep
{
	public TutorialStepsIdentifier tutorialStepsIdentifier;
	public StepType stepType;

	public TutorialStep(TutorialStepsIdentifier tutorialStepsIdentifier)
	{
        this.tutorialStepsIdentifier = tutorialStepsIdentifier;
        stepType = DataManager.TutorialStepsModel.GetStepType(tutorialStepsIdentifier);
    }
}
