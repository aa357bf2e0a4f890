/*
 * Destroys its own game object when the tutorial messenger reports that all steps have ended, and
 * unsubscribes when destroyed.
 */
using UnityEngine;

public class DestroyOnTutorialStepCompleted : MonoBehaviour
{
    private void Awake()
    {
        TutorialStepMessenger.onTutorialStepsEnded += OnTutorialStepsEnded;
    }

    private void OnTutorialStepsEnded()
    {
        Object.Destroy(gameObject);
    }

    private void OnDestroy()
    {
        TutorialStepMessenger.onTutorialStepsEnded -= OnTutorialStepsEnded;
    }
}
