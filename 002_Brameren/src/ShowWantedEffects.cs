/*
 * Shows a bounty change. It reads the old and new bounty from its two int parameters, finishes at
 * once, and passes both to BountyShower for the animator on finalize.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class ShowWantedEffects : BaseEffects
{
    private int oldBounty;
    private int newBounty;

    protected override void Awake()
    {
        base.Awake();
        this.paramsRequired = 2;
    }

    protected override bool TryParseAnimationData(EffectsEventData animationData)
    {
        // Both items must be boxed ints.
        this.oldBounty = (int)animationData.data[0];
        this.newBounty = (int)animationData.data[1];
        return true;
    }

    protected override void PlayAnimationSub()
    {
        FinalizeAnimation();
    }

    protected override void FinalizeAnimationSub()
    {
        BountyShower.TriggerOnShowBounty(animator, oldBounty, newBounty);
    }
}
