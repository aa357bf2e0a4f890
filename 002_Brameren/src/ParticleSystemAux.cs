/*
 * Toggles a particle system's emission and reads or sets its rate-over-time multiplier.
 */
using UnityEngine;

public static class ParticleSystemAux
{
	public static void EnableEmission(this ParticleSystem particleSystem, bool enabled)
	{
		// The emission module is a struct handle onto the particle system, so setting properties
		// on this local copy still changes the system.
		var em = particleSystem.emission;
		em.enabled = enabled;
	}

	public static float GetEmissionRate(this ParticleSystem particleSystem)
	{
		return particleSystem.emission.rateOverTimeMultiplier;
	}

	public static void SetEmissionRate(this ParticleSystem particleSystem, float emissionRate)
	{
		var em = particleSystem.emission;
		em.rateOverTimeMultiplier = emissionRate;
	}
}
