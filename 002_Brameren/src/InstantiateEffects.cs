/// <summary>
/// Plays the animator's Instantiate animation and adds no other behavior.
/// </summary>
public class InstantiateEffects : BaseEffects
{
    protected override void PlayAnimationSub()
    {
        this.PlayAnimatorAnimations(AnimationEventType.Instantiate);
    }
}
