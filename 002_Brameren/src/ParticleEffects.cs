/*
 * Spawns a particle system on the animator, optionally recolored, detaches it into the world and
 * keeps the effect running for a set duration. ParseSettingsSub picks the prefab and timings, and
 * TryParseAnimationData reads an optional color. PlayAnimationSub spawns the particles and starts
 * their timers. UpdateAnimationSub counts effectDuration down to finish the animation, independent
 * of how long the particles last.
 */
using System;
using UnityEngine;

public class ParticleEffects : BaseEffects
{
    protected override void Awake()
    {
        base.Awake();
        this.SettingsType = typeof(ParticleEffectsSettings);
    }

    protected override void ParseSettingsSub(EffectsSettings uncastSettings)
    {
        ParticleEffectsSettings particleEffectsSettings = uncastSettings as ParticleEffectsSettings;
        // A null prefab in the settings keeps the one serialized on this component.
        if (particleEffectsSettings.particleSystemPrefab != null)
        {
            this.particleSystemPrefab = particleEffectsSettings.particleSystemPrefab;
        }
        this.effectDuration = particleEffectsSettings.effectDuration;
        this.characterHeight = particleEffectsSettings.characterHeight;
    }

    protected override bool TryParseAnimationData(EffectsEventData animationData)
    {
        // No data keeps the prefab's own colors.
        if (animationData.data.Length == 0)
        {
            this.assignColor = false;
            this.particleColor = Color.white;
            return true;
        }
        this.assignColor = true;
        // data[0] must be a boxed Color; any other type makes the unboxing cast throw.
        this.particleColor = (Color)animationData.data[0];
        return true;
    }

    protected override void PlayAnimationSub()
    {
        ParticleSystemGameObject particleSystemGameObject = UnityEngine.Object.Instantiate<ParticleSystemGameObject>(this.particleSystemPrefab, this.animator.transform);
        // Spawned under the animator, so this local offset sits heightOffset + characterHeight
        // above it.
        particleSystemGameObject.transform.localPosition = new Vector3(0f, this.heightOffset + this.characterHeight, 0f);
        if (this.assignColor)
        {
            // Recolored particles sit at the animator's origin instead of the raised offset.
            particleSystemGameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
            ParticleSystem.MainModule main = particleSystemGameObject.particleSystemComponent.main;
            // MainModule is a view onto the system, so setting startColor on the local copy still
            // changes the particle system.
            main.startColor = this.particleColor;
            foreach (ParticleSystem particleSystem in particleSystemGameObject.particleSystemSubComponents)
            {
                main = particleSystem.main;
                main.startColor = this.particleColor;
            }
        }
        // Once detached, the particles stay where they spawned rather than following the animator.
        particleSystemGameObject.transform.parent = null;
        // The timers get 5 seconds to stop emission and 7 to destroy the object, independent of
        // effectDuration.
        DisableEmitterTimer.InstantiateTimer(particleSystemGameObject.particleSystemComponent, 5f);
        DestroyTimer.InstantiateTimer(particleSystemGameObject.gameObject, 7f);
        this.effectDurationRemaining = this.effectDuration;
        // A zero duration finishes on the spawning frame; otherwise UpdateAnimationSub counts
        // down, so 0.5 seconds at 60 frames per second lasts about 30 frames.
        if (this.effectDuration == 0f)
        {
            this.FinalizeAnimation();
        }
    }

    protected override void UpdateAnimationSub()
    {
        this.effectDurationRemaining -= Time.deltaTime;
        if (this.effectDurationRemaining <= 0f)
        {
            this.FinalizeAnimation();
        }
    }

    [SerializeField]
    private ParticleSystemGameObject particleSystemPrefab;

    [SerializeField]
    private float effectDuration;

    [SerializeField]
    private float heightOffset;

    private float effectDurationRemaining;

    private bool assignColor;

    private Color particleColor;

    /// <summary>
    /// Not serialized; ParseSettingsSub replaces the default 1 with the settings value.
    /// </summary>
    private float characterHeight = 1f;
}
