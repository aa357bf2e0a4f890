/*
 * Base component for effect settings; every subclass inherits the settingsKey string.
 */
using UnityEngine;

public abstract class EffectsSettings : MonoBehaviour
{
    public string settingsKey;
}
