/*
 * Reacts to each started tutorial step by putting that step's UI under containerParent. Peddler
 * steps reuse one lazily created PeddlerContainer. Text, button, name-entry and generic prefab
 * steps each instantiate a fresh prefab from Resources. Step data comes from DataManager's
 * tutorial steps model, looked up by the step's identifier. Created instances are not tracked
 * here; the step components remove or hide themselves when the tutorial ends.
 */
using UnityEngine;

public class TutorialTextStepManager : SingleSceneSingleton<TutorialTextStepManager>
{
    /// <summary>
    /// The prefab folder where the tutorial steps live like the button step, etc.
    /// </summary>
    [SerializeField]
    private string prefabFolder;

    /// <summary>
    /// The prefab location where the peddler container is located
    /// </summary>
    [SerializeField]
    private string peddlerContainerLocation;

    /// <summary>
    /// The Transform where the steps and contain will go in hierarchy
    /// </summary>
    [SerializeField]
    private RectTransform containerParent;

    /// <summary>
    /// Created on the first peddler step; Unity's null check also recreates it if the instance has
    /// been destroyed.
    /// </summary>
    private PeddlerContainer peddlerContainerInstance;

    private PeddlerContainer GetPeddlerContainer()
    {
        if (peddlerContainerInstance == null)
        {
            PeddlerContainer peddlerContainerPrefab = Resources.Load<PeddlerContainer>(peddlerContainerLocation);
            peddlerContainerInstance = Instantiate(peddlerContainerPrefab, containerParent);
        }

        return peddlerContainerInstance;
    }

    protected override void Awake()
    {
        SetInstance(this);

        TutorialStepMessenger.onTutorialStepStarted += OnTutorialStepChanged;
    }

    /// <summary>
    /// Step types not listed here are ignored and show nothing.
    /// </summary>
    private void OnTutorialStepChanged(TutorialStep tutorialStep)
    {
        if (tutorialStep.stepType == StepType.Peddler)
        {
            DoPeddlerStep(tutorialStep);
        }
        else if (tutorialStep.stepType == StepType.Text)
        {
            DoTextStep(tutorialStep);
        }
        else if (tutorialStep.stepType == StepType.Button)
        {
            DoPrefabStep(tutorialStep);
        }
        else if (tutorialStep.stepType == StepType.EnterName)
        {
            DoPrefabStep(tutorialStep);
        }
        else if (tutorialStep.stepType == StepType.Prefab)
        {
            DoPrefabStep(tutorialStep);
        }
    }

    private void DoPeddlerStep(TutorialStep tutorialStep)
    {
        PeddlerContainer container = GetPeddlerContainer();

        PeddlerData peddlerData = DataManager.TutorialStepsModel.GetPeddlerData(tutorialStep.tutorialStepsIdentifier);

        container.ShowStep(peddlerData);
    }

    private void DoTextStep(TutorialStep tutorialStep)
    {
        TextData textData = DataManager.TutorialStepsModel.GetTextData(tutorialStep.tutorialStepsIdentifier);

        // The path is plain concatenation, so prefabFolder must carry its own trailing separator:
        // "Tutorial/" plus "Intro" gives "Tutorial/Intro".
        TutorialTextStep prefab = Resources.Load<TutorialTextStep>(prefabFolder + textData.prefabName);

        Instantiate(prefab, containerParent);
    }

    /// <summary>
    /// Shared by button, name-entry and prefab steps; the prefab is loaded as a plain GameObject,
    /// so it need not carry any particular step component.
    /// </summary>
    private void DoPrefabStep(TutorialStep tutorialStep)
    {
        TextData textData = DataManager.TutorialStepsModel.GetTextData(tutorialStep.tutorialStepsIdentifier);

        GameObject prefab = Resources.Load<GameObject>(prefabFolder + textData.prefabName);

        Instantiate(prefab, containerParent);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        TutorialStepMessenger.onTutorialStepStarted -= OnTutorialStepChanged;
    }
}
