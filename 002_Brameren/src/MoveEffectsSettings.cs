/*
 * A movement speed and a prefab for the move effect group.
 */
using UnityEngine;
using FENRIREX;

public class MoveEffectsSettings : EffectsSettings
{
    public float movementSpeed;
    public TSEffectsGroup moveEffectGroupPrefab;
}
