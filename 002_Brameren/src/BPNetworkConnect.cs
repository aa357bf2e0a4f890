/*
 * Runs one Photon matchmaking attempt as a coroutine and reports a single MultiplayerResponseType
 * to the caller. SetConnectionSettings must be called before StartPhoton. StartPhotonRoutine
 * passes the stored settings to NetworkConnectionManager.SetupMatch and polls flags that the
 * success and fail delegates set. After a successful setup it waits for NetworkPlayersManager's
 * wait-room result for at most 30 seconds, then maps the collected error type to a response. Only
 * one routine is tracked at a time, and starting a new one stops the running one.
 */
using System;
using System.Collections;
using UnityEngine;

public class BPNetworkConnect : Singleton<BPNetworkConnect>
{
	public const int DEFAULT_RETRY_START_PHOTON = 1;
	
	public const float TIMEOUT_SYNC = 0.5f;
	public const float TIMEOUT_TIME = 5f;
	/// <summary>
	/// Raised with WaitingForPlayersInRoom only when match setup ended without PhotonNoRoom or
	/// PhotonError; it is skipped when nothing is subscribed.
	/// </summary>
	public static event Action<SearchState> OnGameSearchEvent;

	/// <summary>
	/// Null until SetConnectionSettings is called; the setters and StartPhoton do nothing while it
	/// is null, but PhotonRoom reads through it unchecked.
	/// </summary>
	private NetworkConnectionSettings connectionSettings;
	/// <summary>
	/// Handle of the running StartPhotonRoutine; the routine clears it itself just before invoking
	/// its callback.
	/// </summary>
	private Coroutine activeStartPhotonRoutine;

	public class NetworkConnectionSettings
	{
		public string photonRoom;
		public byte playerCount;
		public bool allowCreateRoom;
		public bool useWaitingRoom;
		/// <summary>
		/// Passed unchanged to SetupMatch as the region argument.
		/// </summary>
		public long photonRegion = -1;
	}

	public string PhotonRoom
	{
		get
		{
			return connectionSettings.photonRoom;
		}
	}

	public void SetConnectionSettings(NetworkConnectionSettings settings)
	{
		// Keeps the caller's object by reference, so the setters below also change that object,
		// and a routine already running sees the new values wherever it reads them later.
		connectionSettings = settings;
	}

	public void SetUseWaitingRoom(bool state)
	{
		if (connectionSettings == null)
		{
			return;
		}
		connectionSettings.useWaitingRoom = state;
	}

	public void SetAllowCreateRoom(bool state)
	{
		if (connectionSettings == null)
		{
			return;
		}
		connectionSettings.allowCreateRoom = state;
	}
	
	/// <summary>
	/// Returns null without starting anything when settings or callback are missing, and the
	/// callback is then never invoked.
	/// </summary>
	public Coroutine StartPhoton(Action<MultiplayerResponseType> callback)
	{
		if (connectionSettings == null)
		{
			Debug.LogError("BPNetworkConnect StartPhoton: No connection settings exist! Call SetConnectionSettings() first.");
			return null;
		}

		if (callback == null)
		{
			Debug.LogError("BPNetworkConnect StartPhoton: callback cannot be null!");
			return null;
		}

		if (activeStartPhotonRoutine != null)
		{
			Debug.LogWarning("BPNetworkConnect StartPhoton: Trying to start photon while already starting photon! Stopping active routine and trying again");
			// The stopped routine never calls its own callback; only the new routine reports a
			// result.
			StopCoroutine(activeStartPhotonRoutine);
		}

		activeStartPhotonRoutine = StartCoroutine(StartPhotonRoutine(callback));
		return activeStartPhotonRoutine;
	}

	private IEnumerator StartPhotonRoutine(Action<MultiplayerResponseType> callback)
	{
		NetworkConnectionErrorTypes networkErrorType = NetworkConnectionErrorTypes.None;

		// Stays null until the wait room reports through onWaitRoomDone or the code below forces a
		// value.
		bool? didAllPlayersConnect = null;

		Action<bool> onWaitRoomDone = delegate(bool allPlayersConnected)
		{
			didAllPlayersConnect = allPlayersConnected;
		};

		// The flag is copied to the players manager before SetupMatch, so it is already in place
		// when the room is joined.
		SingleSceneSingleton<NetworkPlayersManager>.Instance.UseWaitingRoom = connectionSettings.useWaitingRoom;
		SingleSceneSingleton<NetworkPlayersManager>.Instance.OnWaitRoomDone += onWaitRoomDone;

		MultiplayerResponseType responseType = MultiplayerResponseType.Unknown;
		bool isWaitingForMatchSetup = true;
		Action onSetupMatchSuccess = delegate
		{
			responseType = MultiplayerResponseType.Success;
			isWaitingForMatchSetup = false;
		};

		Action<NetworkConnectionErrorTypes> onSetupMatchFail = delegate(NetworkConnectionErrorTypes type)
		{
			isWaitingForMatchSetup = false;

			if (type == NetworkConnectionErrorTypes.PhotonNoRoom)
			{
				responseType = MultiplayerResponseType.PhotonNoRoom;
			}
			else
			{
				responseType = MultiplayerResponseType.PhotonError;
			}
			
			networkErrorType = type;
		};

		Debug.Log("BPNetworkConnect StartPhotonRoutine: Start photon connection");
		NetworkConnectionManager.SetupMatch(connectionSettings.photonRoom, connectionSettings.playerCount, onSetupMatchSuccess, onSetupMatchFail, connectionSettings.photonRegion, connectionSettings.allowCreateRoom);

		Debug.Log("BPNetworkConnect StartPhotonRoutine: waiting for match setup");
		// There is no timeout here; the routine moves on only once SetupMatch invokes one of the
		// two delegates.
		while (isWaitingForMatchSetup)
		{
			yield return null;
		}
		Debug.Log("BPNetworkConnect StartPhotonRoutine: waiting for match setup done, preliminary result = " + responseType);

		// Returns early with PhotonNoRoom because the mapping switch below has no case for it and
		// would turn it into PhotonError.
		if (responseType == MultiplayerResponseType.PhotonNoRoom)
		{
			SingleSceneSingleton<NetworkPlayersManager>.Instance.OnWaitRoomDone -= onWaitRoomDone;
			activeStartPhotonRoutine = null;
			callback(responseType);
			yield break;
		}

		if (responseType != MultiplayerResponseType.PhotonError)
		{
			if (OnGameSearchEvent != null)
			{
				OnGameSearchEvent(SearchState.WaitingForPlayersInRoom);
			}

			if (!connectionSettings.useWaitingRoom)
			{
				// With no waiting room nothing would call onWaitRoomDone, so success is assumed
				// and the wait loop is skipped.
				didAllPlayersConnect = true;
			}

			Debug.Log("BPNetworkConnect StartPhotonRoutine: waiting until all players connected");
			const float extraWaitTime = 30f;
			// Uses unscaled time so the time scale does not affect the limit. For example,
			// starting at 12 s gives up at 42 s, setting an error of PhotonError while marking the
			// players as connected.
			float disconnectAfterTime = Time.unscaledTime + extraWaitTime;
			while (didAllPlayersConnect == null)
			{
				if (Time.unscaledTime >= disconnectAfterTime)
				{
					didAllPlayersConnect = true;
					networkErrorType = NetworkConnectionErrorTypes.PhotonError;
					break;
				}

				yield return null;
			}
			Debug.Log("BPNetworkConnect StartPhotonRoutine: all players connected or error");
		}


		// Still null only when setup failed and the wait room never reported, so an error is
		// forced in that branch.
		if (didAllPlayersConnect != null)
		{
			Debug.Log("BPNetworkConnect StartPhotonRoutine: Photon networkErrorType = " + networkErrorType + ", did all players connect = " + didAllPlayersConnect.Value);
			// During the tutorial, a wait room that reports missing players does not count as an
			// error.
			if (!TutorialStepMessenger.IsInTutorial && networkErrorType == NetworkConnectionErrorTypes.None && !didAllPlayersConnect.Value)
			{
				networkErrorType = NetworkConnectionErrorTypes.PhotonError;
			}
		}
		else
		{
			Debug.Log("BPNetworkConnect StartPhotonRoutine: Photon networkErrorType = " + networkErrorType);
			if (networkErrorType == NetworkConnectionErrorTypes.None)
			{
				networkErrorType = NetworkConnectionErrorTypes.PhotonError;
			}
		}

		SingleSceneSingleton<NetworkPlayersManager>.Instance.OnWaitRoomDone -= onWaitRoomDone;

		Debug.Log("BPNetworkConnect StartPhotonRoutine: networkErrorType = " + networkErrorType);
		// Every type not listed, including PhotonNoRoom, becomes PhotonError.
		switch (networkErrorType)
		{
			case NetworkConnectionErrorTypes.None:
				responseType = MultiplayerResponseType.Success;
				break;
			case NetworkConnectionErrorTypes.Canceled:
				responseType = MultiplayerResponseType.Cancelled;
				break;
			case NetworkConnectionErrorTypes.NoInternet:
				responseType = MultiplayerResponseType.NoInternet;
				break;
			case NetworkConnectionErrorTypes.PhotonError:
				responseType = MultiplayerResponseType.PhotonError;
				break;
			default:
				responseType = MultiplayerResponseType.PhotonError;
				break;
		}

		// Cleared before the callback so that the callback can call StartPhoton again without
		// hitting the already-running warning.
		activeStartPhotonRoutine = null;
		callback(responseType);
	}
}
