/*
 * Sync call kinds, implicitly numbered from None = 0; inserting mid-list renumbers later entries.
 */
namespace Opencoding.NetworkEventSystem
{
	public enum NetworkSyncCallType
	{
		None,
		Actions,
		BoardState,
		Result,
		PrivateMatchMaking,
		Timer,
		PlayerIdentification,
		PrivateMMPlayerIdentification,
		PrivateMatchLobbySync,
		PrivateMatchBotFillSync,
        PrivateMatchRandomSeedSync
	}
} 
