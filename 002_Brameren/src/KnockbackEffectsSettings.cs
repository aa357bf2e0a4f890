/*
 * Holds a single movement speed value for a knockback effect.
 */
using UnityEngine;

public class KnockbackEffectsSettings : EffectsSettings
{
    public float movementSpeed;
}
