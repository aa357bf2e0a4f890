/*
 * Strongbox button step. After the inherited mask positioning, Update checks the first strongbox
 * slot while the tutorial is on a button step and MetaGame is ready. If there is no slot, or the
 * first slot is not Ready, it advances the tutorial once.
 */
using System.Collections.Generic;

public class TutorialStrongboxButtonStep : TutorialButtonStep
{
    /// <summary>
    /// Makes the forced advance happen at most once, since Update would otherwise call NextStep
    /// every frame.
    /// </summary>
    private bool didForceNextStep = false;

    private bool isStepEnded = false;

    protected override void Update()
    {
        base.Update();

        if (isStepEnded)
        {
            return;
        }

        if (didForceNextStep)
        {
            return;
        }

        if (!TutorialStepMessenger.IsInTutorial || !TutorialStepMessenger.Instance.TryGetStepInfo_GetIsButton(null))
        {
            return;
        }

        if (SingleSceneSingleton<MetaGame>.Exists == false || SingleSceneSingleton<MetaGame>.Instance.IsReady == false)
        {
            return;
        }

        List<StrongboxSlotData> slotData = MetaGame.StrongBox.SlotData;

        // in the event that a strongbox exists, we cannot advance this step
        if (slotData.Count == 0 || slotData[0] == null || slotData[0].state != SlotState.Ready)
        {
            TutorialStepMessenger.Instance.NextStep();
            didForceNextStep = true;
        }
    }

    protected override void OnTutorialStepsEnded()
    {
        base.OnTutorialStepsEnded();

        isStepEnded = true;
    }
}
