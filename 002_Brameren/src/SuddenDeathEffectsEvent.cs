/// <summary>
/// Routes play and skip back to the owning sudden death, which receives this event and reads
/// eventType and eventData from it.
/// </summary>
public class SuddenDeathEffectsEvent : BaseEffectsEvent
{
    private BaseSuddenDeath suddenDeath;

    /// <summary>
    /// Data we want to send with this effectsEvent
    /// </summary>
    public EffectsEventData eventData;

    /// <summary>
    /// The type of this event.
    /// </summary>
    public SuddenDeathEventType eventType;

    /// <summary>
    /// Private so events come only from Spawn and Update, which fix eventType for each case.
    /// </summary>
    private SuddenDeathEffectsEvent(BaseSuddenDeath suddenDeath, SuddenDeathEventType eventType, bool queueAnimation, EffectsEventData eventData = null) : base(queueAnimation)
    {
        this.suddenDeath = suddenDeath;
        this.eventType = eventType;
        this.eventData = eventData;
    }

    public override void SkipAnimation()
    {
        suddenDeath.SkipAnimation(this);
    }

    public override void RunAnimation()
    {
        suddenDeath.PlayAnimation(this);
    }

    /// <summary>
    /// This is the event that spawns this sudden death
    /// </summary>
    public static SuddenDeathEffectsEvent Spawn(BaseSuddenDeath suddenDeath, bool queueAnimation = true, EffectsEventData eventData = null)
    {
        return new SuddenDeathEffectsEvent(suddenDeath, SuddenDeathEventType.Spawn, queueAnimation, eventData);
    }

    /// <summary>
    /// This event updates the already existing sudden death
    /// </summary>
    public static SuddenDeathEffectsEvent Update(BaseSuddenDeath suddenDeath, bool queueAnimation = true, EffectsEventData eventData = null)
    {
        return new SuddenDeathEffectsEvent(suddenDeath, SuddenDeathEventType.Update, queueAnimation, eventData);
    }

    /// <summary>
    /// Yields null when no BoardManager exists in the scene, so callers must check before use.
    /// </summary>
    private static EffectsCollector AnimationCollector
    {
        get
        {
            return SingleSceneSingleton<BoardManager>.Exists ? SingleSceneSingleton<BoardManager>.Instance.AnimationCollector : null;
        }
    }
}
