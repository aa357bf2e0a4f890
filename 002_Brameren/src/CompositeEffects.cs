/*
 * Plays a list of child effects one after another, each with its own event. A subclass fills both
 * lists while parsing, and they must end up the same length. Each child's finish event starts the
 * next child, and after the last one the composite finalizes itself. It plays no animator
 * animations of its own.
 */
using System;
using System.Collections.Generic;

public abstract class CompositeEffects : BaseEffects
{
	protected List<BaseEffects> animations;

	protected List<EffectsEvent> animationEvents;

	private int index;

	protected override void Awake()
	{
		base.Awake();
		animations = new List<BaseEffects>();
		animationEvents = new List<EffectsEvent>();
		base.skippable = false;
	}

	protected abstract bool TryParseAnimationDataSub(EffectsEventData animationData);

	protected override bool TryParseAnimationData(EffectsEventData animationData)
	{
		// Only the event list is cleared before each parse; the animations list is left for
		// subclasses to manage.
		animationEvents.Clear();
		if (!TryParseAnimationDataSub(animationData))
		{
			return false;
		}
		if (animations.Count != animationEvents.Count)
		{
			return false;
		}
		return true;
	}

	protected override void PlayAnimationSub()
	{
		// Starting at -1 makes the first NextAnimation call use index 0. An empty list finalizes
		// right away.
		index = -1;
		NextAnimation();
	}

	private void NextAnimation()
	{
		index++;
		if (index < animations.Count)
		{
			animations[index].onAnimationFinished += OnSubAnimationFinished;
			// Passing true bypasses the child's own event-type filter.
			animations[index].OnPlayAnimation(animationEvents[index], true);
		}
		else
		{
			FinalizeAnimation();
		}
	}

	private void OnSubAnimationFinished(BaseEffects animation)
	{
		// The handler is removed before moving on, so a child reused later does not advance this
		// composite twice.
		animation.onAnimationFinished -= OnSubAnimationFinished;
		NextAnimation();
	}

	protected override void PlayAnimatorAnimations(AnimationEventType eventType)
	{
	}

	protected override void StopAnimatorAnimations()
	{
	}

	protected override void SkipAnimatorAnimations()
	{
	}
}
