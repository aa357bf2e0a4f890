using UnityEngine;

/// <summary>
/// Values that FlingEffects.ParseSettingsSub copies over its serialized defaults.
/// </summary>
public class FlingEffectsSettings : EffectsSettings
{
    public float animationDuration;
    public float flingHeight;
    public float rotationDegreesPerSecond;
}
