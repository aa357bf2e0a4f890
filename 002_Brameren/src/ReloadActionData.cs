/// <summary>
/// Reload action payload: a player's nickname and a tile location string.
/// </summary>
public struct ReloadActionData
{
	public string nickName;
	public string tileLocation;
}
