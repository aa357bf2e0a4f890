/// <summary>Detailed connection state of the PUN client. In some cases, this is more detailed than DisconnectCause gaves sense.</summary>
public enum ConnectionState
{
    /// <summary>Not yet connected (to any server).</summary>
    Disconnected = 0,
    /// <summary>Connecting to the game server.</summary>
    Connecting = 1,
    /// <summary>Connected to the game server or master server (no matter which one). This value stays the same while switching servers.</summary>
    Connected = 2,
    /// <summary>Disconnecting from any server.</summary>
    Disconnecting = 3,
    /// <summary>Currently initializing protocols.</summary>
    InitializingApplication = 4,
}
