/*
 * Marks a transform as a particle destination and plays its effect group when particles arrive. A
 * cooldown counted in unscaled time limits the effect to at most one play per window, even when
 * many particles arrive together.
 */
using FENRIREX;
using UnityEngine;

public class ParticleToTarget : MonoBehaviour {
    [SerializeField] private TSEffectsGroup effect = null;

    private float activeEffectCooldown = 0;
    [SerializeField] private float effectPlayCooldownTime = 0.075f;

    public Transform GetTargetTransform(){
        return transform;
    }

    public void OnParticleReachedTarget(){
        if (activeEffectCooldown <= 0){
            effect.Play(true);
            activeEffectCooldown = effectPlayCooldownTime;
        }
    }

    private void Update(){
        if (activeEffectCooldown > 0){
            activeEffectCooldown -= Time.unscaledDeltaTime;
        }
    }
}
