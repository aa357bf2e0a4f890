/*
 * Visual prefab for resolve board objects. It matches a board object when the base check passes
 * and the resolve identifiers are equal, and a bare identifier only when it is a ResolveIdentifier
 * of the same value.
 */
using System;
using UnityEngine;

public class VisualResolveObject : VisualBoardObject<ResolveObject>
{
    public ResolveIdentifier resolveIdentifier;

    public override MapSpawnObjectType boardObjectType
    {
        get { return MapSpawnObjectType.Resolve; }
    }

    public override bool Matches(ResolveObject other)
    {
        if (!base.Matches(other))
        {
            return false;
        }

        if (resolveIdentifier != other.resolveIdentifier)
        {
            return false;
        }

        return true;
    }

    public override bool Matches<T>(T enumType)
    {
        if (!(enumType is ResolveIdentifier))
        {
            return false;
        }

        return enumType.Equals(resolveIdentifier);
    }
}
