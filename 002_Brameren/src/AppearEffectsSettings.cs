/*
 * Inspector data for an appear effect: a duration and a shader variant index.
 */
using UnityEngine;

public class AppearEffectsSettings : EffectsSettings
{ 
    public float appearDuration;
    public int shaderVariant;
}
