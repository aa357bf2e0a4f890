/*
 * Base for the reward cells on the result screen. PrepareAnimation hides the cell and lets the
 * subclass reset its visuals. CreateShowRewardSequence starts a chain that plays the show effects
 * group and then waits 0.3 seconds before the subclass appends its own steps. SkipAnimation makes
 * the cell visible and lets the subclass jump to its end state.
 */
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public abstract class ResultRewardCell : MonoBehaviour {
    [SerializeField]
    private TSEffectsGroup showEffectsGroup;

    [SerializeField]
    private CanvasGroup cellCanvasGroup;

    protected abstract void PrepareAnimationSub();
    protected abstract void CreateShowRewardSequenceSub(ref SequenceCollection sequenceColletion);
    protected abstract void SkipAnimationSub();

    // Wrapper for subclasses so we can change return types and such easily
    public void PrepareAnimation() {
        cellCanvasGroup.alpha = 0;

        PrepareAnimationSub();
    }

    public SequenceCollection CreateShowRewardSequence() {
        Sequence prepareAnimationSequence = new CallbackSequence(StartShowEffectsGroup);
        Sequence waitSequence = new WaitSequence(0.3f);
        prepareAnimationSequence.AddFollowupSequence(waitSequence);
        // lastSequence starts as the wait; each subclass appends after it and moves lastSequence
        // to its own final step, so that later steps chain after it.
        SequenceCollection sequenceCollection = new SequenceCollection(prepareAnimationSequence, waitSequence);

        CreateShowRewardSequenceSub(ref sequenceCollection);
        return sequenceCollection;
    }

    private void StartShowEffectsGroup() {
        showEffectsGroup.Play();
    }

    public void SkipAnimation() {
        cellCanvasGroup.alpha = 1;
        SkipAnimationSub();
    }
}
