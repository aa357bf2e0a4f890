/// <summary>
/// Matchmaking strategy stored in one byte; implicit values run 0 to 2.
/// </summary>
public enum MatchmakingMode : byte
{
	FillRoom,
	SerialMatching,
	RandomMatching
}
