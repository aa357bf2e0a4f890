/*
 * Inspector data for an attack effect: a particle prefab and a delay value.
 */
using UnityEngine;

public class AttackEffectsSettings : EffectsSettings
{ 
    public ParticleSystemGameObject particleSystemPrefab;
    public float particleDelay;
}
