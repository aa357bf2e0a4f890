using UnityEngine;

/// <summary>
/// Arc, speed and landing rules for a thrown object; distanceToIgnore and snapToTileOnEnd govern
/// the end of the throw.
/// </summary>
public class ThrowEffectsSettings : EffectsSettings
{
    /// <summary>
    /// how fast the particle goes in, not in the same unit
    /// </summary>
    public float projectileSpeed;
    public float slope;
    public string thrownParentName;
    public bool lookAtDirection;
    public float distanceToIgnore;
    public bool snapToTileOnEnd;
    public Vector3 rotationPerSecond;
}
