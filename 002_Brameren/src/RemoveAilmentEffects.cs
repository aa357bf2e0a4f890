/*
 * Removes an ailment's visuals from the animated object. It needs a BaseAilment as its only
 * parameter, finishes at once when played, and notifies AilmentVisualizerShower on finalize.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class RemoveAilmentEffects : BaseEffects
{
    private BaseAilment ailment;
    private int duration;

    protected override void Awake()
    {
        base.Awake();
        this.paramsRequired = 1;
    }

    protected override bool TryParseAnimationData(EffectsEventData animationData)
    {
        // A parameter that is not an ailment makes parsing fail instead of throwing.
        this.ailment = animationData.data[0] as BaseAilment;
        if(ailment == null)
        {
            return false;
        }

        return true;
    }

    protected override void PlayAnimationSub()
    {
        FinalizeAnimation();
    }

    protected override void FinalizeAnimationSub()
    {
        AilmentVisualizerShower.TriggerOnRemoveAilment(animator, ailment);
    }
}
