/*
 * Updates an ailment's shown duration. It takes a BaseAilment and an int duration, finishes at
 * once, and passes both to AilmentVisualizerShower on finalize.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class UpdateAilmentEffects : BaseEffects
{
    private BaseAilment ailment;
    private int duration;

    protected override void Awake()
    {
        base.Awake();
        this.paramsRequired = 2;
    }
    protected override bool TryParseAnimationData(EffectsEventData animationData)
    {
        this.ailment = animationData.data[0] as BaseAilment;
        // The ailment is checked before the duration is cast, so a wrong first parameter fails
        // parsing before the second is read.
        if (ailment == null)
        {
            return false;
        }
        this.duration = (int)animationData.data[1];
        return true;
    }

    protected override void PlayAnimationSub()
    {
        FinalizeAnimation();
    }

    protected override void FinalizeAnimationSub()
    {
        AilmentVisualizerShower.TriggerOnUpdateAilment(animator, ailment, duration);
    }
}
