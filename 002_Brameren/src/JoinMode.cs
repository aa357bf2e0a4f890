/// <summary>
/// Option to join a lobby on the Photon Cloud (clients can create a lobby - but you don't have to join it).
/// </summary>
public enum JoinMode : byte
{
	
	/// <summary>
	/// Joins a room with the given name if it exists. Op will fail if not existing.
	/// </summary>
	Default = 0,
	
	/// <summary>
	/// Only create rooms if they don't exist (on master server). As multiple clients might try to create the same room, this will distribute the clients properly.
	/// </summary>
	CreateIfNotExists = 1,
	
	/// <summary>
	/// This mode can be useful for reconnecting players. First, it will succeed if the player had been in the room. Second: The game might just be still for this client so the room might exist on the server on demand.
	/// </summary>
	JoinOrRejoin = 2,

    /// <summary>
    /// This member has no doc comment; its value 3 follows JoinOrRejoin.
    /// </summary>
    RejoinOnly = 3
}
