/*
 * Network event kinds; None is -1, so default 0 means RoomGlobal.
 */
namespace Opencoding.NetworkEventSystem
{
	public enum NetworkEventTypes
	{
		None = -1,
		RoomGlobal,
		SyncAllCall,
		SyncAllBytesCall,
		SendDataToOthers
	}
}
