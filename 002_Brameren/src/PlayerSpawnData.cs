/// <summary>
/// Pairs a player's nickname with the name of its spawn point.
/// </summary>
public struct PlayerSpawnData
{
	public string nickName;
	public string spawnPoint;
}
