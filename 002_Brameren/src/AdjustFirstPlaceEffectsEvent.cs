/*
 * Effect event that asks a player's UI to adjust its position for first place, doing the same work
 * whether the animation is run or skipped.
 */
using UnityEngine;

public class AdjustFirstPlaceEffectsEvent : BaseEffectsEvent {
    public int animator;
    public bool firstPlace;

    public AdjustFirstPlaceEffectsEvent(int animator, bool firstPlace, bool queueAnimation) : base(queueAnimation) {
        this.animator = animator;
        this.firstPlace = firstPlace;
    }

    public override void RunAnimation() {
        // The int id goes through BoardObject's explicit conversion and then a downcast; the null
        // check skips the UI event when no object comes back.
        var po = (PlayerObject)(BoardObject)animator;
        if (po != null) {
            po.TriggerUIEvent(UIEventType.AdjustPosition, firstPlace);
        }
    }

    public override void SkipAnimation() {
        var po = (PlayerObject)(BoardObject)animator;
        if (po != null) {
            po.TriggerUIEvent(UIEventType.AdjustPosition, firstPlace);
        }
    }
}
