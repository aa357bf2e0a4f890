/*
 * A frame offset and a struggle time value.
 */
using UnityEngine;

public class StruggleEffectsSettings : EffectsSettings
{
    public Vector3 frameOffset;
    public float struggleTime;
}
