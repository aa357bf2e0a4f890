/*
 * Composes a struggle followed by a move for the same animator.
 */
using UnityEngine;

public class PushCompositeEffects : CompositeEffects
{
    protected override void Awake()
    {
        base.Awake();
        // Child animations are added in the same order as the events built in
        // TryParseAnimationDataSub, struggle then move.
        this.animations.Add(this.struggleAnimation);
        this.animations.Add(this.moveAnimation);
        this.paramsRequired = 2;
    }

    protected override bool TryParseAnimationDataSub(EffectsEventData animationData)
    {
        // data[0] must be a boxed int; zero rejects the event before any child event is built.
        this.struggler = (int)animationData.data[0];
        if (this.struggler == 0)
        {
            return false;
        }
        this.moveTile = (animationData.data[1] as Tile);
        if (this.moveTile == null)
        {
            return false;
        }
        EffectsEvent item = EffectsEvent.Struggle(base.eventData.animator, this.struggler, false, false);
        EffectsEvent item2 = EffectsEvent.Move(base.eventData.animator, this.moveTile, false);
        this.animationEvents.Add(item);
        this.animationEvents.Add(item2);
        return true;
    }

    [SerializeField]
    private StruggleEffects struggleAnimation;

    [SerializeField]
    private MoveEffects moveAnimation;

    private int struggler;

    private Tile moveTile;
}
