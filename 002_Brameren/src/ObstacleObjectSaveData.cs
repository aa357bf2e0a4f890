/*
 * Obstacle snapshot that adds the obstacle identifier to the shared board object fields;
 * LoadSaveData builds an ObstacleObject from it.
 */
using System;

[Serializable]
public class ObstacleObjectSaveData : BoardObjectSaveData
{
    public ObstaclesIdentifier obstaclesIdentifier;

    public ObstacleObjectSaveData(ObstacleObject obstacleObject) : base(obstacleObject)
    {
        obstaclesIdentifier = obstacleObject.obstacleIdentifier;
    }

    public override BoardObject LoadSaveData(MapData mapData)
    {
        return new ObstacleObject(mapData, this);
    }
}
