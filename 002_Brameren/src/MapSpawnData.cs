/*
 * Holds map spawn settings, namely spawnable objects, a minimum and maximum spawn timer and two
 * arrays of spawn chances, marked serializable.
 */
using System;

[Serializable]
public class MapSpawnData
{
    public MapSpawnObject[] mapSpawnObjects;
    public int minSpawnTimer;
    public int maxSpawnTimer;
    public float[] initialSpawnChances;
    public float[] spawnChances;

    /// <summary>
    /// Stores each argument as given: the arrays are kept by reference, not copied, and nothing
    /// checks their lengths or the timer range.
    /// </summary>
    public MapSpawnData(MapSpawnObject[] mapSpawnObjects, int minSpawnTimer, int maxSpawnTimer, float[] initialSpawnChances, float[] spawnChances)
    {
        this.mapSpawnObjects = mapSpawnObjects;
        this.minSpawnTimer = minSpawnTimer;
        this.maxSpawnTimer = maxSpawnTimer;
        this.initialSpawnChances = initialSpawnChances;
        this.spawnChances = spawnChances;
    }
}
