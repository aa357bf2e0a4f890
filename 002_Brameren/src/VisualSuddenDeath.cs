/*
 * Base for sudden-death visuals that animate in response to events from a bound BaseSuddenDeath.
 * Play stores the event and counts one running animation on the board's collector. While the event
 * is stored, Update forwards it each frame to the Spawn or Turn update hook. FinalizeAnimation
 * runs the finalize hook, releases the count and clears the event. Subclasses supply BindSub and
 * override the empty hooks they need.
 */
using UnityEngine;

public abstract class VisualSuddenDeath : MonoBehaviour
{
    public SuddenDeathIdentifier suddenDeathIdentifier;

    protected BaseSuddenDeath baseSuddenDeath;
    protected SuddenDeathEffectsEvent eventData;

    /// <summary>
    /// The handlers are subscribed before BindSub runs, so they are in place when the subclass
    /// binds. Each call adds another subscription, so bind an instance once.
    /// </summary>
    public void Bind(BaseSuddenDeath baseSuddenDeath)
    {
        this.baseSuddenDeath = baseSuddenDeath;
        this.baseSuddenDeath.onPlayAnimation += OnPlayAnimation;
        this.baseSuddenDeath.onSkipAnimation += OnSkipAnimation;

        BindSub(baseSuddenDeath);
    }

    protected abstract void BindSub(BaseSuddenDeath baseSuddenDeath);

    /// <summary>
    /// Unsubscribes so the logic object stops calling into a destroyed visual; overrides need to
    /// call this base method.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (baseSuddenDeath == null)
        {
            return;
        }

        baseSuddenDeath.onPlayAnimation -= OnPlayAnimation;
        baseSuddenDeath.onSkipAnimation -= OnSkipAnimation;
    }

    #region Animations
    private void Update()
    {
        if (eventData != null)
        {
            OnUpdateAnimation(eventData);
        }
    }

    /// <summary>
    /// Only Spawn and Update events have per-frame hooks; other event types are ignored.
    /// </summary>
    protected void OnUpdateAnimation(SuddenDeathEffectsEvent suddenDeathEffectsEvent)
    {
        switch (suddenDeathEffectsEvent.eventType)
        {
            case SuddenDeathEventType.Spawn:
                UpdateSpawn(suddenDeathEffectsEvent);
                break;
            case SuddenDeathEventType.Update:
                UpdateTurn(suddenDeathEffectsEvent);
                break;
        }
    }

    /// <summary>
    /// The Spawn and Update end hooks do not release the running count themselves; any other event
    /// type goes straight to FinalizeAnimation.
    /// </summary>
    protected void OnEndAnimation(SuddenDeathEffectsEvent suddenDeathEffectsEvent)
    {
        switch (suddenDeathEffectsEvent.eventType)
        {
            case SuddenDeathEventType.Spawn:
                EndSpawn(suddenDeathEffectsEvent);
                break;
            case SuddenDeathEventType.Update:
                EndTurn(suddenDeathEffectsEvent);
                break;
            default:
                FinalizeAnimation();
                break;
        }
    }

    /// <summary>
    /// Only Spawn and Update start an animation, each adding one to runningAnimations for a later
    /// FinalizeAnimation to take back. This needs a BoardManager, since AnimationCollector is null
    /// without one.
    /// </summary>
    protected void OnPlayAnimation(SuddenDeathEffectsEvent suddenDeathEffectsEvent)
    {
        switch (suddenDeathEffectsEvent.eventType)
        {
            case SuddenDeathEventType.Spawn:
                eventData = suddenDeathEffectsEvent;
                AnimationCollector.runningAnimations.value++;
                PlaySpawn(suddenDeathEffectsEvent);
                break;
            case SuddenDeathEventType.Update:
                eventData = suddenDeathEffectsEvent;
                AnimationCollector.runningAnimations.value++;
                PlayTurn(suddenDeathEffectsEvent);
                break;
        }
    }

    /// <summary>
    /// A second call finds eventData null and returns, so the count is released once per stored
    /// event.
    /// </summary>
    protected void FinalizeAnimation()
    {
        if (eventData == null)
        {
            return;
        }

        switch (eventData.eventType)
        {
            case SuddenDeathEventType.Spawn:
                FinalizeSpawn(eventData);
                break;
            case SuddenDeathEventType.Update:
                FinalizeTurn(eventData);
                break;
        }

        AnimationCollector.runningAnimations.value--;
        eventData = null;
    }

    private EffectsCollector AnimationCollector
    {
        get { return SingleSceneSingleton<BoardManager>.Exists ? SingleSceneSingleton<BoardManager>.Instance.AnimationCollector : null; }
    }

    /// <summary>
    /// Skip hooks leave eventData and the running count unchanged.
    /// </summary>
    protected void OnSkipAnimation(SuddenDeathEffectsEvent suddenDeathEffectsEvent)
    {
        switch (suddenDeathEffectsEvent.eventType)
        {
            case SuddenDeathEventType.Spawn:
                SkipSpawn(suddenDeathEffectsEvent);
                break;
            case SuddenDeathEventType.Update:
                SkipTurn(suddenDeathEffectsEvent);
                break;
        }
    }
    #endregion

    #region Animation implementations
    protected virtual void PlaySpawn(SuddenDeathEffectsEvent suddenDeathEffectsEvent) { }
    protected virtual void PlayTurn(SuddenDeathEffectsEvent suddenDeathEffectsEvent) { }

    protected virtual void UpdateSpawn(SuddenDeathEffectsEvent suddenDeathEffectsEvent) { }
    protected virtual void UpdateTurn(SuddenDeathEffectsEvent suddenDeathEffectsEvent) { }

    protected virtual void EndSpawn(SuddenDeathEffectsEvent suddenDeathEffectsEvent) { }
    protected virtual void EndTurn(SuddenDeathEffectsEvent suddenDeathEffectsEvent) { }

    protected virtual void SkipSpawn(SuddenDeathEffectsEvent suddenDeathEffectsEvent) { }
    protected virtual void SkipTurn(SuddenDeathEffectsEvent suddenDeathEffectsEvent) { }

    protected virtual void FinalizeSpawn(SuddenDeathEffectsEvent suddenDeathEffectsEvent) { }
    protected virtual void FinalizeTurn(SuddenDeathEffectsEvent suddenDeathEffectsEvent) { }
    #endregion

    #region Sync event implementations
    /// <summary>
    /// Empty hook for subclasses.
    /// </summary>
    public virtual void SyncLoad()
    {

    }
    #endregion
}
