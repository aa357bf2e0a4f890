/// <summary>
/// Spawn record: map object type, spawn index and named spawn point.
/// </summary>
public struct ObjectSpawnData
{
	public MapSpawnObjectType mapSpawnType;
	public int spawnIndex;
	public string spawnPoint;
}
