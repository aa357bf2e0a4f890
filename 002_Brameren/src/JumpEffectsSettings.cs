/*
 * Jump speed and jump height values, each 2 by default.
 */
using UnityEngine;

public class JumpEffectsSettings : EffectsSettings
{
    public float jumpSpeed = 2f;
    public float jumpHeight = 2f;
}
