/// <summary>
/// Six cell states valued 0 to 5; Unknown, ahead of Empty, is the default.
/// </summary>
public enum LobbyPlayerCellState
{
    Unknown,
    Empty,
    Invited,
    Joining,
    Joined,
    Disconnected
}
