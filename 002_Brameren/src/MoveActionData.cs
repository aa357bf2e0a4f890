/// <summary>
/// Move action payload: a player's nickname paired with a tile location string.
/// </summary>
public struct MoveActionData
{
	public string nickName;
	public string tileLocation;
}
