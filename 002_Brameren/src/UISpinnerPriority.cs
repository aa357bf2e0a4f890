/// <summary>
/// UISpinner keeps one message per priority and shows the highest; a lost server connection
/// outranks a Photon reconnect.
/// </summary>
public enum UISpinnerPriority
{
	PhotonReconnecting,
	ConnectionError,
}
