using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameStarter : SingleSceneSingleton<GameStarter>
{
	public event Action<SearchState> OnGameSearchEvent;

	public bool IsStartingGame { get; private set; }

	GameStartParams gameStartParams;
	Action<MultiplayerResponseType> startedGameCallback;

	int retrySearchAttempts;
	bool isDisconnectingBeforeRetry;

	protected override void Awake()
	{
		// A second instance destroys itself so the first stays the one in use.
		if (Exists)
		{
			Destroy(gameObject);
			return;
		}

		SetInstance(this);
	}

	public static void TryStartGame(GameStartParams gameStartParams, Action<MultiplayerResponseType> callback)
	{
		if (!Exists) return;

		var starter = Instance;

		if (starter.IsStartingGame)
		{
			Debug.LogWarning("GameStarter TryStartGame is already starting a game! throttling call");
			return;
		}

		starter.IsStartingGame = true;
		starter.gameStartParams = gameStartParams;
		starter.startedGameCallback = callback;
		// Tutorial games get no Photon retry; all other games get one.
		starter.retrySearchAttempts = TutorialStepMessenger.IsInTutorial ? 0 : 1;

		starter.StartCoroutine(starter.TryStartGameRoutine());
	}

	void HandleTryStartGameResult(MultiplayerData multiplayerData)
	{
		IsStartingGame = false;

		if (multiplayerData.responseType == MultiplayerResponseType.Success)
		{
			CreateMapData createMapData;
			if (TutorialStepMessenger.IsInTutorial && Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_CreateMapData(out createMapData))
			{
				Singleton<TutorialStepMessenger>.Instance.NextStep();
			}

			// Add this here so if we get an error we can unsubscribe
			if (OnGameSearchEvent != null)
				OnGameSearchEvent(SearchState.StartingGame);
		}
		else
		{
			MultiplayerPlayerManager.Instance.Disconnect();
			DataManager.Instance.Unlock();
		}

		Debug.Log("HandleTryStartGameResult: " + multiplayerData.Log());

		MultiplayerPlayerManager.Instance.SetMultiplayerData(multiplayerData);

		if (multiplayerData.responseType != MultiplayerResponseType.Cancelled)
		{
			MetaAnalytics.SendMatchStartEvent(multiplayerData.responseType);
		}

		if (startedGameCallback != null)
		{
			Action<MultiplayerResponseType> callback = startedGameCallback;
			startedGameCallback = null;
			callback(multiplayerData.responseType);
		}
	}

	IEnumerator TryStartGameRoutine()
	{
		Debug.Log("GameStarter TryStartGameRoutine resetting cached GameModeData");
		// The cached mode data is cleared so a failed search cannot leave the previous game's data
		// in place.
		Singleton<GameController>.Instance.CacheGameModeData(default(GameModeData));

		// Set the disconnected flag back to false because it was set to true during the last game
		NetworkPlayersManager.Instance.IsDisconnected = false;

		MultiplayerPlayerManager.Instance.DidIntentionalDisconnect = false;
		isDisconnectingBeforeRetry = false;

		// The lock is released in HandleTryStartGameResult on every non-success result.
		DataManager.Instance.Lock();

		Debug.Log("GameStarter TryStartGameRoutine starting matchmaking");
		if (OnGameSearchEvent != null)
			OnGameSearchEvent(SearchState.SearchingForPlayers);

		MultiplayerData multiplayerData = null;
		yield return StartCoroutine(StartMatchMaking((data) =>
		{
			multiplayerData = data;
		}));
		Debug.Log("GameStarter TryStartGameRoutine matchmaking result = " + multiplayerData.responseType);

		// If matchmaking failed, go straight to HandleTryStartGameResult
		if (multiplayerData.responseType != MultiplayerResponseType.Success)
		{
			HandleTryStartGameResult(multiplayerData);
			yield break;
		}

		if (OnGameSearchEvent != null)
			OnGameSearchEvent(SearchState.JoiningRoom);

		Debug.Log("GameStarter TryStartGameRoutine isOnline? " + gameStartParams.IsOnline);
		if (gameStartParams.IsOnline)
		{
			string photonRoom = multiplayerData.photonRoom;
			int playerCount = multiplayerData.GetRealPlayerCount();

			Debug.Log("GameStarter TryStartGameRoutine starting photon");
			// A retry restarts this routine from inside StartPhoton and lowers the counter; when
			// that happens this run stops here and leaves the outcome to the new one.
			int activeRetrySearchAttempts = retrySearchAttempts;
			yield return StartCoroutine(StartPhoton(multiplayerData, photonRoom, playerCount));
			if (activeRetrySearchAttempts != retrySearchAttempts)
			{
				yield break;
			}
			Debug.Log("GameStarter TryStartGameRoutine photon result = " + multiplayerData.responseType);

			// If starting photon failed, go straight to HandleTryStartGameResult
			if (multiplayerData.responseType != MultiplayerResponseType.Success)
			{
				HandleTryStartGameResult(multiplayerData);
				yield break;
			}
		}

		Debug.Log("GameStarter TryStartGameRoutine creating random with seed");
		// The random generator is seeded from the match data so every client in the match uses the
		// same seed.
		BPRandom.Create(multiplayerData.randomSeed);

		Debug.Log("GameStarter TryStartGameRoutine sending start match to server");
		yield return StartCoroutine(StartMatchRequest(multiplayerData, gameStartParams.IsOnline));
		Debug.Log("GameStarter TryStartGameRoutine start match response = " + multiplayerData.responseType);

		// If start match response failed, go straight to HandleTryStartGameResult
		if (multiplayerData.responseType != MultiplayerResponseType.Success)
		{
			HandleTryStartGameResult(multiplayerData);
			yield break;
		}

		HandleTryStartGameResult(multiplayerData);
	}

	/// <summary>
	/// Waits until matchmaking returns a non-null result; the game mode data is cached only when
	/// the result is not a cancel or error.
	/// </summary>
	IEnumerator StartMatchMaking(Action<MultiplayerData> callback)
	{
		MultiplayerData multiplayerData = null;

		Action<MultiplayerData> onStartMatchResponse = (result) =>
		{
			multiplayerData = result;

			if (result.responseType == MultiplayerResponseType.Cancelled)
			{
				// Don't do anything for back button presses or cancellations
				// These changes are already handled in MatchmakingQueue and are
				// normal user behaviors.
				return;
			}
			else if (result.responseType == MultiplayerResponseType.MatchmakingError)
			{
				// Don't write out to user log because if the user force quits the client while
				// matchmaking is still going, this callback will return, and overwrite the
				// user data.
				return;
			}
			else if (result.responseType == MultiplayerResponseType.MatchMakingRequestError)
			{
				// A lot of things can happen during this callback so if we hit this
				// error let and verifytempdata save how it needs to.
				return;
			}

			var gameModeData = GameStarterUtil.CreateGameModeData(gameStartParams, multiplayerData);
			Singleton<GameController>.Instance.CacheGameModeData(gameModeData);
		};

		CreateMapData createMapData;
		// Force local if we're in a tutorial
		if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_CreateMapData(out createMapData))
		{
			TutorialMatchMaking.Instance.StartMatchmake(gameStartParams, onStartMatchResponse);
		}
		else if (gameStartParams.IsOnline)
		{
			OnlineMatchMaking.Instance.StartMatchmake(gameStartParams, onStartMatchResponse);
		}
		else
		{
			OfflineMatchMaking.Instance.StartMatchmake(gameStartParams, onStartMatchResponse);
		}

		while (multiplayerData == null)
		{
			yield return null;
		}

		callback(multiplayerData);
	}

	IEnumerator StartPhoton(MultiplayerData multiplayerData, string photonRoom, int playerCount)
	{
		NetworkPlayersManager.Instance.IsDisconnected = false;

		// The count is cast to byte, which Photon uses for room sizes; counts above 255 wrap
		// around.
		Singleton<BPNetworkConnect>.Instance.SetConnectionSettings(new BPNetworkConnect.NetworkConnectionSettings()
		{
			photonRoom = photonRoom,
			playerCount = (byte) playerCount,
			photonRegion = -1,
			allowCreateRoom = true,
			useWaitingRoom = true,
		});

		MultiplayerResponseType responseType = MultiplayerResponseType.Unknown;
		Action<MultiplayerResponseType> startPhotonResponse = (type) =>
		{
			responseType = type;
		};
		yield return Singleton<BPNetworkConnect>.Instance.StartPhoton(startPhotonResponse);

		// Retry photon error on startup one time (as long as we're not trying to cancel the game)
		while (retrySearchAttempts > 0 && responseType == MultiplayerResponseType.PhotonError)
		{
			Debug.LogError("Got photon error trying to connect to photon, restarting searching for players " + retrySearchAttempts + " more time(s)");
			retrySearchAttempts--;

			// Set this flag to make sure OnLocalPlayerDisconnected doesn't also get called
			isDisconnectingBeforeRetry = true;

			NetworkPlayersManager.Instance.LeavePhoton();
			yield return null;
			PhotonNetwork.Disconnect();

			// Waits up to one second of unscaled time for the disconnect callback to clear the
			// flag.
			float timeoutTime = Time.unscaledTime + 1f;
			while (isDisconnectingBeforeRetry && Time.unscaledTime < timeoutTime)
			{
				yield return null;
			}

			// If we hit the timeout and still haven't heard anything, reset the flag manually
			isDisconnectingBeforeRetry = false;

			// Now restart searching
			StartCoroutine(TryStartGameRoutine());
			yield break;
		}

		multiplayerData.responseType = responseType;

		if (multiplayerData.responseType != MultiplayerResponseType.Success)
		{
			yield break;
		}

		// Give the first player a little more time to wait for clients
		// to reconnect to the photon room
		yield return new WaitForSeconds(0.5f);

		Debug.Log("GameStarter StartPhoton SyncPhotonIdWithUID");
		GameStarterUtil.SyncPhotonIdWithUID(multiplayerData);
	}

	IEnumerator StartMatchRequest(MultiplayerData multiplayerData, bool isOnline)
	{
		bool isWaitingForResult = true;
		MultiplayerResponseType responseType = MultiplayerResponseType.Unknown;

		Action<MultiplayerData> onStartMatchResponse = (result) =>
		{
			isWaitingForResult = false;
			responseType = result.responseType;
		};

		// start match will force local response if the game controller is using a local game mode
		GameModeData gameModeData = Singleton<GameController>.Instance.GameModeData;
		// The choice between online and offline comes from the cached game mode data, not from the
		// params given to TryStartGame.
		if (gameModeData.isOnline)
		{
			OnlineMatchMaking.Instance.StartMatch(gameModeData, onStartMatchResponse);
		}
		else
		{
			OfflineMatchMaking.Instance.StartMatch(gameModeData, onStartMatchResponse);
		}

		while (isWaitingForResult)
		{
			yield return null;
		}

		multiplayerData.responseType = responseType;
	}

	/// <summary>
	/// startedGameCallback is null when no start is pending or once the result has been delivered,
	/// so late cancels are ignored.
	/// </summary>
	void OnPlayerCancelled()
	{
		// It doesn't matter whether we're searching, loading, or done
		// We need to cancel all game starting
		if (startedGameCallback == null)
			return;

		// Stops every coroutine on this object, including any retry started by StartPhoton, before
		// reporting the result.
		StopAllCoroutines();
		HandleTryStartGameResult(new MultiplayerData(MultiplayerResponseType.Cancelled));
	}

	public void OnLocalPlayerDisconnected()
	{
		// This function will be called with this photon player leaves the room in the following cases:
		// 1) During matchmaking because we failed to find a game (for some reason)
		// 2) We call "PhotonNetwork.LeaveRoom" to trigger the disconnect callbacks to run
		// 3) On an error when trying to connect or join a photon room
		// 4) From PhotonNetworkPlayersManager when the network becomes disconnected intentionally
		//
		// Once a game is in session, 2 can happen at the end to make all the droids leave later

		// If we receive a disconnect, but we haven't connected to the photon server, the game must have started
		// This allows us to destroy any game objects without localized popups popping up from a callback
		if (startedGameCallback == null)
			return;

		// We need to ignore disconnects from the call we make to PhotonNetwork.Disconnect() after we've
		// already called that function once in a failure case
		if (isDisconnectingBeforeRetry)
		{
			isDisconnectingBeforeRetry = false;
			return;
		}

		StopAllCoroutines();
		HandleTryStartGameResult(new MultiplayerData(MultiplayerResponseType.NoInternet));
	}

	public void OnOtherPlayerDisconnected(int photonID)
	{
		// We are also getting a callback to PhotonNetworkPlayersManager.OnPhotonPlayerDisconnected at the same
		// time so we will display the message there without doing the standard message thing here
		if (startedGameCallback == null)
			return;

		StopAllCoroutines();
		HandleTryStartGameResult(new MultiplayerData(MultiplayerResponseType.PhotonPlayerDisconnectDuringJoin));
	}

	public void CancelMatchmake(Action<string> onMatchMakingCancelled)
	{
		if (!Exists)
		{
			if (onMatchMakingCancelled != null)
				onMatchMakingCancelled(null);
			return;
		}

		// The start is cancelled locally first, and then the matchmaking service picked by the
		// last params is told.
		OnPlayerCancelled();

		if (gameStartParams != null && gameStartParams.IsOnline)
		{
			OnlineMatchMaking.Instance.CancelMatchMake(onMatchMakingCancelled);
		}
		else
		{
			OfflineMatchMaking.Instance.CancelMatchMake(onMatchMakingCancelled);
		}
	}
}
