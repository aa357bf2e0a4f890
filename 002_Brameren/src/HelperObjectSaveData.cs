/*
 * Helper snapshot that adds the helper identifier to the AI object data; LoadSaveData rebuilds a
 * HelperObject from it.
 */
using System;

[Serializable]
public class HelperObjectSaveData : AIControllingObjectSaveData
{
    public HelperIdentifier helperIdentifier;
    public HelperObjectSaveData(HelperObject helperObject) : base(helperObject)
    {
        helperIdentifier = helperObject.helperIdentifier;
    }

    public override BoardObject LoadSaveData(MapData mapData)
    {
        return new HelperObject(mapData, this);
    }
}
