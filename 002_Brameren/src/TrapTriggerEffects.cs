/// <summary>
/// Plays the animator's trap-trigger animations and leaves data parsing and finishing to the base
/// effects.
/// </summary>
public class TrapTriggerEffects : BaseEffects
{
	protected override bool TryParseAnimationData(EffectsEventData animationData)
	{
		return base.TryParseAnimationData(animationData);
	}

	protected override void PlayAnimationSub()
	{
		PlayAnimatorAnimations(AnimationEventType.TriggerTrap);
	}
}
