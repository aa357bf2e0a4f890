/*
 * Plays the death animation without a real death. It removes the animator's ailment visuals, runs
 * the Death animation, and forces the idle animation once it is finalized.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class FakeDeathEffects : BaseEffects
{
    protected override void PlayAnimationSub()
    {
        AilmentVisualizerShower.onRemoveAilmentVisualizer.Invoke(animator);

        PlayAnimatorAnimations(AnimationEventType.Death);
    }

    protected override void FinalizeAnimationSub()
    {
        ForceIdleAnimation();
    }
}
