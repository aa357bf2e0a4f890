	/// <summary>
	/// Connection error kinds; None is 0, so unset means no error.
	/// </summary>
	public enum NetworkConnectionErrorTypes
	{
		None,
		Canceled,
		NoInternet,
		PhotonError,
		PhotonNoRoom
	}
