/// <summary>
/// Queued effect that passes a score change to a player's UI. RunAnimation and SkipAnimation do the
/// same thing: the stored animator value is read as a BoardObject, and only when that object is a
/// PlayerObject does it get an AdjustScore UI event carrying scoreDifference. Any other object is
/// ignored. queueAnimation is handed unchanged to the base event.
/// </summary>
public class AdjustScoreEffectsEvent : BaseEffectsEvent
{
    public int animator;
    public int scoreDifference;

    public AdjustScoreEffectsEvent(int animator, int scoreDifference, bool queueAnimation) : base(queueAnimation)
    {
        this.animator = animator;
        this.scoreDifference = scoreDifference;
    }

    public override void RunAnimation()
    {
        BoardObject animator = this.animator;
        PlayerObject playerObject = (object)animator as PlayerObject;
        if (playerObject != null)
        {
            playerObject.TriggerUIEvent(UIEventType.AdjustScore, scoreDifference);
        }
    }

    public override void SkipAnimation()
    {
        BoardObject animator = this.animator;
        PlayerObject playerObject = (object)animator as PlayerObject;
        if (playerObject != null)
        {
            playerObject.TriggerUIEvent(UIEventType.AdjustScore, scoreDifference);
        }
    }
}
