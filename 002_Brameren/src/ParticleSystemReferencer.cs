/*
 * Scene singleton that exposes three serialized particle system prefabs through static properties.
 */
using UnityEngine;

public class ParticleSystemReferencer : SingleSceneSingleton<ParticleSystemReferencer>
{
    protected override void Awake()
    {
        // Registers this component as the scene instance that the static getters read.
        base.SetInstance(this);
    }

    public static ParticleSystemGameObject SawParticleSystem
    {
        get
        {
            // Each getter reads through the registered instance, so a referencer must have
            // registered in the current scene first.
            return SingleSceneSingleton<ParticleSystemReferencer>.Instance.sawParticleSystem;
        }
    }

    public static ParticleSystemGameObject ActiveSkillParticleSystem
    {
        get
        {
            return SingleSceneSingleton<ParticleSystemReferencer>.Instance.activeSkillParticleSystem;
        }
    }

    public static ParticleSystemGameObject PassiveSkillParticleSystem
    {
        get
        {
            return SingleSceneSingleton<ParticleSystemReferencer>.Instance.passiveSkillParticleSystem;
        }
    }

    [SerializeField]
    private ParticleSystemGameObject sawParticleSystem;

    [SerializeField]
    private ParticleSystemGameObject activeSkillParticleSystem;

    [SerializeField]
    private ParticleSystemGameObject passiveSkillParticleSystem;
}
