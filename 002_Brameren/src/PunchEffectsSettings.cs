/*
 * Sound keys for a punch hit and a punch miss.
 */
using UnityEngine;

public class PunchEffectsSettings : EffectsSettings
{ 
    public string soundEffectPunchHit;
    public string soundEffectPunchMiss;
}
