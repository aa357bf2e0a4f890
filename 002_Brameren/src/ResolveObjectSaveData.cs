/*
 * Resolve object snapshot that stores its resolve identifier and its owner's unique ID;
 * LoadSaveData rebuilds a ResolveObject from it.
 */
using System;

[Serializable]
public class ResolveObjectSaveData : BoardObjectSaveData
{
    public short ownerUniqueIdentifier;

    public ResolveIdentifier resolveIdentifier;

    public ResolveObjectSaveData(ResolveObject resolveObject) : base(resolveObject)
    {
        // Without an owner, the ID stays at its default of 0.
        if (resolveObject.owner != null)
        {
            ownerUniqueIdentifier = resolveObject.owner.uniqueIdentifier;
        }

        resolveIdentifier = resolveObject.resolveIdentifier;
    }

    public override BoardObject LoadSaveData(MapData mapData)
    {
        return new ResolveObject(mapData, this);
    }
}
