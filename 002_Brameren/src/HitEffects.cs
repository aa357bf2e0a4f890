/// <summary>
/// Plays the Hit animator animation when this effect has one; otherwise finishes at once.
/// </summary>
public class HitEffects : BaseEffects
{
    protected override void PlayAnimationSub()
    {
        if (base.ContainsAnimation(AnimationEventType.Hit))
        {
            this.PlayAnimatorAnimations(AnimationEventType.Hit);
        }
        else
        {
            this.FinalizeAnimation();
        }
    }
}
