/*
 * Passes a fly-off display to FlyOffShower at the animator's position plus the settings offset,
 * then finishes at once. It needs three parameters: a FlyoffType, a board object id, and an object
 * array passed through as extra arguments.
 */
using UnityEngine;

public class FlyOffEffects : BaseEffects
{
    [SerializeField]
    private Vector3 offset;
    [SerializeField]
    private float flyOffDuration;

    private FlyoffType flyoffType;
    private int boardObjectID;
    private object[] args;

    protected override void Awake()
    {
        base.Awake();
        this.paramsRequired = 3;
        this.SettingsType = typeof(FlyOffEffectsSettings);
    }

    protected override bool TryParseAnimationData(EffectsEventData animationData)
    {
        // These direct casts throw InvalidCastException if the boxed items have other types,
        // instead of making parsing fail.
        this.flyoffType = (FlyoffType)animationData.data[0];
        this.boardObjectID = (int)animationData.data[1];
        this.args = (object[])animationData.data[2];
        return true;
    }

    protected override void ParseSettingsSub(EffectsSettings uncastSettings)
    {
        FlyOffEffectsSettings castSettings = uncastSettings as FlyOffEffectsSettings;

        this.offset = castSettings.offset;
        this.flyOffDuration = castSettings.flyOffDuration;
    }

    protected override void PlayAnimationSub()
    {
        FlyOffShower.TriggerOnFlyOff(flyoffType, this.animator.transform.position + offset, boardObjectID, flyOffDuration, args);
        FinalizeAnimation();
    }

    private void FloatingTextDestroyed()
    {
        FinalizeAnimation();
    }

    /// <summary>
    /// The empty overrides replace whatever the base class does for animator animations, so this
    /// effect plays none of its own.
    /// </summary>
    protected override void PlayAnimatorAnimations(AnimationEventType eventType) { }
    protected override void SkipAnimatorAnimations() { }
    protected override void StopAnimatorAnimations() { }
}
