/*
 * Waits delayedTime seconds, then starts another BaseEffects with the same event data; skipping
 * starts it at once instead of waiting.
 */
using UnityEngine;

public class DelayedEffects : BaseEffects {
	[SerializeField] private BaseEffects delayedAnimation;
	[SerializeField] private float delayedTime;

	private float delayRemaining;

	protected override void PlayAnimationSub() {
		delayRemaining = delayedTime;
	}

	protected override void UpdateAnimationSub() {
		delayRemaining -= Time.deltaTime;
		// With delayedTime 0.5 and 0.2 s frames the count reaches -0.1 on the third frame; a zero
		// or negative delay finishes on the first update.
		if (delayRemaining <= 0) {
			FinalizeAnimation();
		}
	}

	protected override void FinalizeAnimationSub() {
		delayedAnimation.OnPlayAnimation(eventData);
	}

	protected override void SkipAnimationSub() {
		delayedAnimation.OnPlayAnimation(eventData);
	}
}
