/*
 * Base for effect events: constructing one with queueAnimation set adds it to the board's
 * EffectsCollector, and the virtual members default to a no-op, unmatched event with empty data.
 */
using UnityEngine;

public abstract class BaseEffectsEvent {
    private static EffectsCollector AnimationCollector {
        get {
            // Null when no BoardManager exists, which makes AddToAnimationCollector log an error
            // instead of queuing.
            return BoardManager.Exists ? BoardManager.Instance.AnimationCollector : null;
        }
    }

    public BaseEffectsEvent(bool queueAnimation) {
        if (queueAnimation)
        {
            // Runs inside the base constructor, so a subclass event is queued before its own
            // constructor body has assigned its fields.
            AddToAnimationCollector();
        }
    }

    public virtual void AddToAnimationCollector() {
        if (AnimationCollector != null) {
            AnimationCollector.AddAnimation(this);
        } else {
            Debug.LogError("BaseEffectsEvent::AddToAnimationCollector: AnimationCollector is null, can't add effect to it!");
        }
    }

    public virtual EffectsEventData GetEventData() {
        return new EffectsEventData();
    }

    public virtual bool TryGetAnimator(out int animator) {
        animator = 0;
        return false;
    }

    public virtual bool MatchesEventType(AnimationEventType eventType) {
        return false;
    }

    public virtual bool MatchesAnimator(int animator) {
        return false;
    }

    public virtual void SkipAnimation() {
    }

    public virtual void RunAnimation() {
    }
}
