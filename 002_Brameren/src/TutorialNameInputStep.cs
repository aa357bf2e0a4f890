/// <summary>
/// Tutorial version of the name entry popup: confirming a nickname only advances the tutorial step,
/// and the popup destroys itself when tutorial steps end.
/// </summary>
public class TutorialNameInputStep : BaseNameInputPopup
{
    protected override void Awake()
    {
        base.Awake();

        TutorialStepMessenger.onTutorialStepsEnded += OnTutorialStepsEnded;
    }

    private void OnDestroy()
    {
        TutorialStepMessenger.onTutorialStepsEnded -= OnTutorialStepsEnded;
    }

    private void OnTutorialStepsEnded()
    {
        UnityEngine.Object.Destroy(gameObject);
    }

    public override void OnNicknameConfirmed()
    {
        TutorialStepMessenger.Instance.NextStep();
    }
}
