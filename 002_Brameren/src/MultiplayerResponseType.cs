	/// <summary>
	/// Multiplayer request outcomes; Unknown is 0, so an unset value never reads as Success.
	/// </summary>
	public enum MultiplayerResponseType
	{
		Unknown,
		Success,
		Cancelled,
		Timeout,
		MatchMakingRequestError,
		NoInternet,
		MatchmakingError,
		MatchmakingErrorNotEnoughPlayers,
		PhotonError,
		PhotonNoRoom,
		PhotonPlayerDisconnectDuringJoin,
		StartMatchError,
		HostMatchError,
		JoinMatchError
	}
