/*
 * Describes one spawnable map object: a category, a short code whose meaning depends on that
 * category, its spawn details and a spawns-left counter. GetStringIdentifier reads the short code
 * as the identifier enum that matches the category and returns that enum's string form through the
 * GetIdentifier extension.
 */
using System;
using IdentifierExtensions;

public class MapSpawnObject
{
    public MapSpawnObjectType mapSpawnObjectType;

    public short identifier;
    public SpawnDetails spawnDetails;

    public int PossibleSpawnsLeft;

    public MapSpawnObject(MapSpawnObjectType mapSpawnObjectType, short identifier, SpawnDetails spawnDetails)
    {
        this.mapSpawnObjectType = mapSpawnObjectType;
        this.identifier = identifier;
        this.spawnDetails = spawnDetails;

        // The counter starts at Int32.MaxValue, the largest value an int can hold.
        PossibleSpawnsLeft = Int32.MaxValue;
    }

    public string GetStringIdentifier()
    {

        // Each case casts the same short to a different enum, so the code is only meaningful
        // within its category. A category with no case returns null, so callers must handle null.
        switch (mapSpawnObjectType)
        {
            case MapSpawnObjectType.Player:
                return ((PlayerClassIdentifier)identifier).GetIdentifier();
            case MapSpawnObjectType.Hazard:
                return ((HazardIdentifier)identifier).GetIdentifier();
            case MapSpawnObjectType.Obstacle:
                return ((ObstaclesIdentifier)identifier).GetIdentifier();
            case MapSpawnObjectType.Helper:
                return ((HelperIdentifier)identifier).GetIdentifier();
            case MapSpawnObjectType.Resolve:
                return ((ResolveIdentifier)identifier).GetIdentifier();
            default:
                return null;
        }
    }
}
