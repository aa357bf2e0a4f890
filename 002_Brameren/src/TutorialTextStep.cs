/*
 * Plain text tutorial step that destroys itself when all tutorial steps end; EndStep asks the
 * messenger for the next step.
 */
using UnityEngine;

public class TutorialTextStep : MonoBehaviour
{
    private void Awake()
    {
        TutorialStepMessenger.onTutorialStepsEnded += OnTutorialStepsEnded;
    }

    private void OnTutorialStepsEnded()
    {
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        TutorialStepMessenger.onTutorialStepsEnded -= OnTutorialStepsEnded;
    }

    public void EndStep()
    {
        TutorialStepMessenger.Instance.NextStep();
    }
}
