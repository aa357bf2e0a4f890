/// <summary>
/// Effect that, when performed, queues its stored effects event into the animation collector.
/// </summary>
public class PlayAnimationEffects : NewBoardActEffects
{
    BaseEffectsEvent effectsEvent;

    public PlayAnimationEffects(NewBoardAct boardAct, BaseEffectsEvent effectsEvent) : base(boardAct)
    {
        this.effectsEvent = effectsEvent;
    }

    public override void Perform()
    {
        effectsEvent.AddToAnimationCollector();
    }
}
