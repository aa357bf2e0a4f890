/*
 * Wraps a single TileDirection in a struct that is copied whenever it is assigned.
 */
using UnityEngine;

public struct DuststormDirectionData
{
    public TileDirection tileDirection;
}
