/*
 * Drops a spawning ghost into place from above. Playing raises the animator by offset. Each update
 * then lowers it along a power curve until offsetDuration has passed, and finalizing sets the
 * exact end height. The effect cannot be skipped.
 */
using UnityEngine;

public class GhostSpawnEffects : BaseEffects
{
    [SerializeField]
    private float offset;
    [SerializeField]
    private float offsetDuration;
    [SerializeField]
    private float offsetSpeedFactor;

    private float currentDuration;
    private float startingHeight;
    protected override void Awake()
    {
        base.Awake();
        this.skippable = false;
    }

    protected override void PlayAnimationSub()
    {
        Vector3 position = animator.transform.position;
        position.y += offset;
        animator.transform.position = position;

        startingHeight = position.y;
    }

    protected override void UpdateAnimationSub()
    {
        currentDuration += Time.deltaTime;
        if(currentDuration < offsetDuration)
        {
            // Example: with offset 2 and factor 2, halfway gives a drop of 2 * 0.25 = 0.5. Factors
            // above 1 start slowly and speed up.
            float height = startingHeight - (offset * Mathf.Pow((currentDuration / offsetDuration), offsetSpeedFactor));
            Vector3 temp = animator.transform.position;
            temp.y = height;
            animator.transform.position = temp;
        }
        else
        {
            FinalizeAnimation();
        }
    }

    protected override void FinalizeAnimationSub()
    {
        // The end height startingHeight - offset is the height before the lift, whatever the last
        // frame reached.
        float newHeight = startingHeight - offset;
        Vector3 currentPos = animator.transform.position;
        currentPos.y = newHeight;
        animator.transform.position = currentPos;
    }
}
