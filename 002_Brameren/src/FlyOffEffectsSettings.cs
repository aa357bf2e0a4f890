/*
 * Offset and duration that FlyOffEffects copies in ParseSettingsSub.
 */
using UnityEngine;

public class FlyOffEffectsSettings : EffectsSettings
{
    public Vector3 offset;
    public float flyOffDuration;
}
