/*
 * Marks one of a player's gears as used. It resolves the player from an int id and finishes at
 * once. On finalize it finds the gear whose gearIndex matches and calls its TriggerOnGearUsed.
 */
using System;
using LinqExtensions;
using UnityEngine;
using Random = UnityEngine.Random;

public class UseGearEffects : BaseEffects
{
    private PlayerObject playerObject;
    private int gearIndex;

    protected override void Awake()
    {
        base.Awake();
        this.paramsRequired = 2;
    }

    protected override bool TryParseAnimationData(EffectsEventData animationData)
    {
        // The first parameter is a boxed int, turned into a PlayerObject by an explicit
        // conversion.
        this.playerObject = (PlayerObject)(int)animationData.data[0];
        this.gearIndex = (int)animationData.data[1];
        return true;
    }

    protected override void PlayAnimationSub()
    {
        FinalizeAnimation();
    }

    protected override void FinalizeAnimationSub()
    {
        var matchingGear = playerObject.gears.FindSafe((i) => { return i.gearIndex == gearIndex; });
        matchingGear.TriggerOnGearUsed();
    }
}
