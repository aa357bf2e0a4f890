/// <summary>
/// When added to the collector, it starts a new animation list instead of queuing an animation.
/// </summary>
public class NewListEffectsEvent : BaseEffectsEvent
{
    public NewListEffectsEvent(bool queueAnimation) : base(queueAnimation)
    {
    }

    public override void AddToAnimationCollector()
    {
        EffectsEvent.NewAnimationList();
    }
}
