/*
 * Send-data payload kinds, implicitly numbered from None = 0 to 4.
 */
namespace Opencoding.NetworkEventSystem
{
	public enum NetworkSendDataTypes
	{
		None,
		Basic,
		Emote,
		LobbyHostStart,
		LobbyHostPlayersSync
	}
}
