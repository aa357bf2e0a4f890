/*
 * Values copied into ExplodeEffects; a null prefab here keeps that effect's own prefab.
 */
using UnityEngine;

public class ExplodeEffectsSettings : EffectsSettings
{ 
    public GameObject explosionPrefab;
    public string explosionSoundKey;
    public float duration = 2f;
}
