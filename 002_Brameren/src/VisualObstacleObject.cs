/*
 * Visual prefab for obstacle board objects. It reports the Obstacle spawn type and matches a board
 * object only when the base check passes and the obstacle identifiers are equal.
 */
using System;
using UnityEngine;

public class VisualObstacleObject : VisualBoardObject<ObstacleObject>
{
    public ObstaclesIdentifier obstacleIdentifier;

    public override MapSpawnObjectType boardObjectType
    {
        get { return MapSpawnObjectType.Obstacle; }
    }

    public override bool Matches(ObstacleObject other)
    {
        if (!base.Matches(other))
        {
            return false;
        }

        if (obstacleIdentifier != other.obstacleIdentifier)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// A bare identifier matches only when it is an ObstaclesIdentifier of the same value; any
    /// other enum type gives false.
    /// </summary>
    public override bool Matches<T>(T enumType)
    {
        if (!(enumType is ObstaclesIdentifier))
        {
            return false;
        }

        return enumType.Equals(obstacleIdentifier);
    }
}
