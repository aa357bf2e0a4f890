/*
 * Hit effect group, shoot and misfire sound keys, a rotation offset and a tile marker prefab.
 */
using UnityEngine;
using FENRIREX;

public class ShootEffectsSettings : EffectsSettings
{
    public TSEffectsGroup hitEffectGroupPrefab;
    public string soundEffectShoot;
    public string soundEffectMissFire;
    public float rotationOffset;
    public ColoredTileMarker coloredTileMarkerPrefab;
}
