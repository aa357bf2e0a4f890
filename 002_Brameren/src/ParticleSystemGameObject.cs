/*
 * Holds a root particle system and its sub-systems so ParticleEffects can recolor them together.
 */
using UnityEngine;

public class ParticleSystemGameObject : MonoBehaviour
{
    public ParticleSystem particleSystemComponent;

    public ParticleSystem[] particleSystemSubComponents;
}
