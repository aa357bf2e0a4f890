/*
 * Moves a corpse vertically over a fixed time after removing its ailment visuals;
 * UpdateAnimationSub eases the height each frame and FinalizeAnimationSub snaps it to the final
 * value.
 */
using UnityEngine;

public class CorpseRemoveEffects : BaseEffects
{
    [SerializeField] private float offsetCorpse;
    [SerializeField] private float offsetDurationCorpse;
    [SerializeField] private float offsetSpeedFactorCorpse;

    private float currentDuration;
    private float startingHeightCorpse;

    protected override void Awake()
    {
        base.Awake();

        skippable = false;
    }

    protected override void PlayAnimationSub()
    {
        AilmentVisualizerShower.onRemoveAilmentVisualizer.Invoke(animator);
        // Recorded once so every frame's height is computed from this start rather than
        // accumulating.
        startingHeightCorpse = animator.transform.position.y;
    }

    protected override void UpdateAnimationSub()
    {
        currentDuration += Time.deltaTime;
        if (currentDuration < offsetDurationCorpse)
        {
            // Eases by (t/duration)^factor: with offsetCorpse -1, duration 2 and factor 2, at t =
            // 1 the height is start - 0.25, and at t = 2 it would reach start - 1.
            var posOffsetCorpse = (startingHeightCorpse + (offsetCorpse * Mathf.Pow(currentDuration / offsetDurationCorpse, offsetSpeedFactorCorpse)));

            var pos = animator.transform.position;
            pos.y = posOffsetCorpse;
            animator.transform.position = pos;
        }
        else
        {
            FinalizeAnimation();
        }
    }

    protected override void FinalizeAnimationSub()
    {
        // Snaps to the exact end height, since the last eased frame stops short of it.
        float targetY = offsetCorpse + startingHeightCorpse;

        var pos = animator.transform.position;
        pos.y = targetY;
        animator.transform.position = pos;
    }
}
