/*
 * Shows a single bonus-prize card as a reward, reveals it with the card's reveal effect, and on
 * skip jumps that effect to its end.
 */
using UnityEngine;

public class ResultRewardCell_Card : ResultRewardCell {
    ResultViewDataRow data;

	[SerializeField]
	StrongboxCard miscReward;

    public void SetData(ResultViewDataRow data) {
        this.data = data;
    }

    protected override void PrepareAnimationSub() {
		// Builds reward data from the BonusPrize strongbox with count 1 and the row's description,
		// then shows its first reward at index 0.
		CompleteRewardData rewardData = CompleteRewardData.CreateRewardFromStrongbox(StrongboxIdentifier.BonusPrize, 1, data.description);
		miscReward.SetData(0, rewardData.rewards[0], 1);
        miscReward.DisableIndicatorIfOnlyOne(data.value);
        miscReward.revealEffect.ResetToStart();
    }

    protected override void CreateShowRewardSequenceSub(ref SequenceCollection sequenceCollection) {
        Sequence showReward = new EffectsGroupSequence(miscReward.revealEffect);
        sequenceCollection.lastSequence.AddFollowupSequence(showReward);
        sequenceCollection.lastSequence = showReward;
    }

    protected override void SkipAnimationSub() {
        miscReward.revealEffect.ForceStopManual();
        miscReward.revealEffect.SkipToEnd();
    }
}
