/// <summary>
/// Player network states; None is 0, so an unset value means None.
/// </summary>
public enum NetworkPlayerState
{
	None,
	InWaitingRoom,
	InGameAndWaiting,
	InGameAndPlaying,
	Reconnected
}
