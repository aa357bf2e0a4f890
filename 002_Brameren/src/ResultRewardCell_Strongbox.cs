/*
 * Drops a strongbox icon as a reward. A full strongbox uses the faded drop effect and shows the
 * full-text label; any other strongbox uses the normal drop effect. The same strongboxFull flag
 * picks the group in every phase.
 */
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class ResultRewardCell_Strongbox : ResultRewardCell {
    private RewardCellData_StrongBox data;


    [SerializeField]
    private RawImage strongboxImage;
    [SerializeField]
    private TSEffectsGroup dropStrongboxEffectsGroup;
    [SerializeField]
    private TSEffectsGroup dropStrongboxEffectsGroupFaded;
    [SerializeField]
    private CanvasGroup strongboxCanvasGroup;
    [SerializeField]
    private Text strongboxFullText;

    public void SetData(RewardCellData_StrongBox data) {
        this.data = data;
    }

    protected override void PrepareAnimationSub() {
        // Loads the box texture and hides the box through its own canvas group; the full-text
        // label shows only when strongboxFull is set.
        Texture2D strongboxTexture = DataManager.StrongboxModel.GetStrongboxTexture(data.strongBoxIdentifier);
        GUIUtil.SetImageTexture(strongboxImage, strongboxTexture);
        strongboxCanvasGroup.alpha = 0;
        if (data.strongboxFull)
            strongboxFullText.gameObject.SetActive(true);
        else
            strongboxFullText.gameObject.SetActive(false);
        // Both drop groups are reset here.
        dropStrongboxEffectsGroup.ResetToStart();
        dropStrongboxEffectsGroupFaded.ResetToStart();
    }

    protected override void CreateShowRewardSequenceSub(ref SequenceCollection sequenceCollection) {
        Sequence dropStrongbox;
        // Only the chosen group is played, and it becomes the new last step of the chain.
        if (data.strongboxFull)
            dropStrongbox = new EffectsGroupSequence(dropStrongboxEffectsGroupFaded);
        else
            dropStrongbox = new EffectsGroupSequence(dropStrongboxEffectsGroup);
        sequenceCollection.lastSequence.AddFollowupSequence(dropStrongbox);
        sequenceCollection.lastSequence = dropStrongbox;
    }

    protected override void SkipAnimationSub() {
        // Stops both drop groups, then jumps to its end only the group that
        // CreateShowRewardSequenceSub would have played.
        dropStrongboxEffectsGroupFaded.ForceStopManual();
        dropStrongboxEffectsGroup.ForceStopManual();
        if (data.strongboxFull)
            dropStrongboxEffectsGroupFaded.SkipToEnd();
        else
            dropStrongboxEffectsGroup.SkipToEnd();
    }
}
