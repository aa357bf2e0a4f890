/*
 * A particle prefab, an effect duration and a character height value.
 */
using UnityEngine;

public class ParticleEffectsSettings : EffectsSettings
{
    public ParticleSystemGameObject particleSystemPrefab;
    public float effectDuration;
    public float characterHeight;
}
