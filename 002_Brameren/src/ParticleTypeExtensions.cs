/*
 * Maps each supported ParticleType to the particle system the scene referencer holds for it.
 */
using System;

public static class ParticleTypeExtensions
{
    public static ParticleSystemGameObject GetParticleSystem(this ParticleType type)
    {
        switch (type)
        {
            case ParticleType.Saw:
                return ParticleSystemReferencer.SawParticleSystem;
            case ParticleType.ActiveSkill:
                return ParticleSystemReferencer.ActiveSkillParticleSystem;
            case ParticleType.PassiveSkill:
                return ParticleSystemReferencer.PassiveSkillParticleSystem;
            default:
                // Values without a case throw rather than return null.
                throw new MissingMemberException(string.Format("ParticleType {0} has no particle system referenced.", type));
        }
    }
}
