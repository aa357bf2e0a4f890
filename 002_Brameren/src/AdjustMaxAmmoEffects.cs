/*
 * Sends a signed change of the maximum ammo to the UI of the animated player. The change comes
 * from the single data item and goes out as an AdjustMaxAmmo UI event, but only when the board
 * object is a PlayerObject. Playing sends the event and finalizes at once. Skipping sends the same
 * event without calling FinalizeAnimation itself.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class AdjustMaxAmmoEffects : BaseEffects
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
            playerObject.TriggerUIEvent(UIEventType.AdjustMaxAmmo, ammoDifference);
        }

        FinalizeAnimation();
    }

    protected override void SkipAnimationSub()
    {
        PlayerObject playerObject = animator.GetBoardObject() as PlayerObject;
        if(playerObject != null)
        {
            playerObject.TriggerUIEvent(UIEventType.AdjustMaxAmmo, ammoDifference);
        }
    }
}
