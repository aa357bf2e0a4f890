/// <summary>
/// Three string fields for one shoot action, all null by default.
/// </summary>
public struct ShootActionData
{
	public string nickName;
	public string tileLocation;
	public string extraData;
}
