/// <summary>
/// Plays the agitate animation if any effect player has one; otherwise it finishes the effect at
/// once.
/// </summary>
public class AgitateEffects : BaseEffects
{
	protected override void PlayAnimationSub()
	{
		if (base.ContainsAnimation(AnimationEventType.Agitate))
		{
			PlayAnimatorAnimations(AnimationEventType.Agitate);
		}
		else
		{
			FinalizeAnimation();
		}
	}
}
