/*
 * Plays a dissolve-in on the animator by driving a VisualObjectDissolvePlayer that Awake attaches
 * to the same GameObject; the player's completion callback finalizes the effect, and both finalize
 * and skip stop it.
 */
using UnityEngine;

public class AppearEffects : BaseEffects
{
    [SerializeField] Material appearMaterial;
    [SerializeField] float appearDuration;
    [SerializeField] int shaderVariant;

    VisualObjectDissolvePlayer dissolveEffect;

    protected override void Awake()
    {
        base.Awake();
        SettingsType = typeof(AppearEffectsSettings);

        dissolveEffect = gameObject.AddComponent<VisualObjectDissolvePlayer>();
    }

    protected override void PlayAnimationSub()
    {
        dissolveEffect.SetData(appearMaterial, animator, appearDuration, shaderVariant);

        dissolveEffect.PlayIn(() => FinalizeAnimation());
    }

    protected override void ParseSettingsSub(EffectsSettings uncastSettings)
    {
        // A settings object of another type makes this cast yield null and the next line throw;
        // appearMaterial is not read from settings and keeps its serialized value.
        var settings = uncastSettings as AppearEffectsSettings;

        appearDuration = settings.appearDuration;
        shaderVariant = settings.shaderVariant;
    }

    protected override void FinalizeAnimationSub()
    {
        dissolveEffect.Stop();
    }

    protected override void SkipAnimationSub()
    {
        dissolveEffect.Stop();
    }
}
