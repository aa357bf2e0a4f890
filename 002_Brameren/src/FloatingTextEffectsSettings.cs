/*
 * Inspector data for a floating text effect: a text, a duration and a sound key.
 */
using UnityEngine;

public class FloatingTextEffectsSettings : EffectsSettings
{ 
    public string text;
    public float duration;
    public string explosionSoundKey;
}
