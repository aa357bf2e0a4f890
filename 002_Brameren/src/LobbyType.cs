/// <summary>
/// Lobby types available in Photon's Matchmaking System.
/// </summary>
public enum LobbyType : byte
{
    /// <summary>
    /// Standard rooms lobby, recommended default.
    /// </summary>
    Default = 0,

    /// <summary>
    /// This lobby will allow filtering on "SqlLobbyFilter".
    /// </summary>
    SqlLobby = 2,

    /// <summary>
    /// This "virtual" lobby supports the standard OpJoinRandom but assigns the result to a random lobby on the server. Also, when players leave rooms, get/reused is ordered to improve chances of players in the same lobby. The roomlist of this lobby will be empty all the time.
    /// </summary>
    AsyncRandomLobby = 3
}
