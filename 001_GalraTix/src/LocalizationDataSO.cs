/*
 * Holds one LocalizationData value inside a ScriptableObject asset.
 */
using UnityEngine;

public class LocalizationDataSO : ScriptableObject
{
    public LocalizationData data;
}
