/*
 * Abstract base of the ailment save records: each subclass copies its ailment's fields and
 * implements LoadSaveData to rebuild that ailment.
 */
using System;
using UnityEngine;

[System.Serializable]
public abstract class AilmentSaveData
{
    public short uniqueIdentifier;
    public AilmentSaveData(BaseAilment baseAilment)
    {
        // Holds the identifier of the ailment's target, not an identifier of the ailment itself.
        uniqueIdentifier = baseAilment.target.uniqueIdentifier;
    }

    public abstract BaseAilment LoadSaveData(MapData mapData);
}
