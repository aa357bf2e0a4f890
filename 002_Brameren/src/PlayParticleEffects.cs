/*
 * Spawns the particle system of a ParticleType as a child of this effect, raised by a height
 * offset, and finishes when a timer of the given duration calls back. It needs three parameters
 * and cannot be skipped.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayParticleEffects : BaseEffects
{
    private ParticleType particleType;
    private float particleDuration;
    private float heightOffset;

    protected override void Awake()
    {
        base.Awake();
        this.paramsRequired = 3;
        this.skippable = false;
    }

    protected override bool TryParseAnimationData(EffectsEventData animationData)
    {
        this.particleType = (ParticleType)animationData.data[0];
        // Unboxing needs an actual boxed float; a boxed int or double throws here.
        this.particleDuration = (float)animationData.data[1];
        this.heightOffset = (float)animationData.data[2];
        return true;
    }

    protected override void PlayAnimationSub()
    {
        var particlePrefab = this.particleType.GetParticleSystem();
        var particleInstance = Instantiate(particlePrefab, this.transform);
        particleInstance.transform.localPosition = new Vector3(0f, heightOffset, 0f);

        TimedCallback.InstantiateTimer(OnCallback_Timer, particleDuration, this.gameObject);
    }

    private void OnCallback_Timer(object[] data)
    {
        FinalizeAnimation();
    }
}
