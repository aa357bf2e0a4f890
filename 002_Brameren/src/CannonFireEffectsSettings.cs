using UnityEngine;

/// <summary>
/// Cannonball arc, speed and prefabs for cannon fire; slope shapes the arc.
/// </summary>
public class CannonFireEffectsSettings : EffectsSettings
{
    /// <summary>
    /// how fast the particle goes in, not in the same unit
    /// </summary>
    public float projectileSpeed;
    public float slope;
    public string cannonballParentName;
    public GameObject cannonballPrefab;
    public GameObject explosionPrefab;
}
