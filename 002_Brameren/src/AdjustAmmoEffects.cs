/*
 * Sends a signed ammo change to the UI of the animated player. The change comes from the event's
 * single data item and goes out as an AdjustAmmo UI event, but only when the animator's board
 * object is a PlayerObject. Playing sends the event and finishes at once. Skipping sends the same
 * event without calling FinalizeAnimation itself.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class AdjustAmmoEffects : BaseEffects
{
    private int ammoDifference;

    protected override void Awake()
    {
        base.Awake();
        this.paramsRequired = 1;
    }

    protected override bool TryParseAnimationData(EffectsEventData animationData)
    {
        // Convert.ToInt32 accepts any convertible boxed number, not only a boxed int.
        this.ammoDifference = Convert.ToInt32(animationData.data[0]);
        return true;
    }

    protected override void PlayAnimationSub()
    {
        PlayerObject playerObject = animator.GetBoardObject() as PlayerObject;
        if(playerObject != null)
        {
            playerObject.TriggerUIEvent(UIEventType.AdjustAmmo, ammoDifference);
        }
        FinalizeAnimation();
    }

    protected override void SkipAnimationSub()
    {
        PlayerObject playerObject = animator.GetBoardObject() as PlayerObject;
        if(playerObject != null)
        {
            playerObject.TriggerUIEvent(UIEventType.AdjustAmmo, ammoDifference);
        }
    }
}
