/*
 * Forwards an ailment and its duration, read from the data built by EffectsEvent.CreateAilment, to
 * AilmentVisualizerShower, finishing at once.
 */
using UnityEngine;

public class CreateAilmentEffects : BaseEffects {
	BaseAilment ailment;
	int duration;

	protected override void Awake() {
		base.Awake();

		paramsRequired = 1;
	}

	protected override bool TryParseAnimationData(EffectsEventData animationData) {
		// A first entry that is not a BaseAilment makes parsing fail; data[1] is then unboxed as
		// int and throws if it holds another type.
		ailment = animationData.data[0] as BaseAilment;
		if (ailment == null) {
			return false;
		}

		duration = (int)animationData.data[1];
		return true;
	}

	protected override void PlayAnimationSub() {
		FinalizeAnimation();
	}

	protected override void FinalizeAnimationSub() {
		AilmentVisualizerShower.TriggerOnCreateAilment(animator, ailment, duration);
	}
}
