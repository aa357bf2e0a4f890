/*
 * Holds one scene's multiplayer match data and reacts when the local connection drops.
 * SetMultiplayerData stores the data and marks setup as done. The disconnect handler, subscribed
 * in Start, then sorts each drop into intentional, during setup, after results, in the tutorial,
 * or unexpected. An unexpected drop starts a single coroutine that snapshots the board, resets the
 * game phases and retries the Photon connection; it then reloads the board, resumes play, or shows
 * a popup that leads back to the menu. The remaining members read player data or write JSON
 * network logs.
 */
using FENRIREX;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MultiplayerPlayerManager : SingleSceneSingleton<MultiplayerPlayerManager>
{
	[HideInInspector]
	public MultiplayerCollectionData playingPlayerData;

	public MultiplayerData MultiplayerData { get; private set; }
	/// <summary>
	/// Each derived property falls back to a default while no MultiplayerData is set: null for the
	/// players and the room, 0 for the seed, and false for a custom match.
	/// </summary>
	public MultiplayerCollectionData[] PlayersData => MultiplayerData != null ? MultiplayerData.playersData : null;
	public string PhotonRoom => MultiplayerData != null ? MultiplayerData.photonRoom : null;
	public int CallSeed => MultiplayerData != null ? MultiplayerData.randomSeed : 0;
	public bool IsCustomMatch => MultiplayerData != null ? MultiplayerData.isCustomMatch : false;
	public bool DidSetMultiplayerData { get; private set; }
	public bool DidIntentionalDisconnect { get; set; }
	/// <summary>
	/// Linear search of PlayersData for the entry whose uid matches the profile's UID. Returns null
	/// when there is no profile, no player data or no match.
	/// </summary>
	public MultiplayerCollectionData LocalPlayerData
	{
		get
		{
			if (!SingleSceneSingleton<PlayerProfile>.Exists)
				return null;

			long localPlayerUID = SingleSceneSingleton<PlayerProfile>.Instance.UID;
			var allPlayersData = PlayersData;
			if (allPlayersData == null)
				return null;

			for (int i = 0; i < allPlayersData.Length; i++)
			{
				if (allPlayersData[i].uid == localPlayerUID)
					return allPlayersData[i];
			}
			return null;
		}
	}

	/// <summary>
	/// Non-null while TryToReconnect runs. Each return point of that coroutine sets it back to
	/// null, so OnDisconnectEvent starts at most one reconnection at a time.
	/// </summary>
	Coroutine activeReconnectRoutine;

    protected override void Awake()
    {
        base.SetInstance(this);
    }

    void Start()
    {
		SingleSceneSingleton<NetworkConnectionManager>.Instance.OnDisconnectEvent += OnDisconnectEvent;
	}

    protected override void OnDestroy()
    {
		// The handler added in Start is removed only if the connection manager still exists during
		// teardown.
		if (SingleSceneSingleton<NetworkConnectionManager>.Exists)
		{
			SingleSceneSingleton<NetworkConnectionManager>.Instance.OnDisconnectEvent -= OnDisconnectEvent;
		}
		base.OnDestroy();
    }

	// CALL BEFORE THE GAME STARTS
	public void SetMultiplayerData(MultiplayerData multiplayerData)
	{
		MultiplayerData = multiplayerData;
		// OnDisconnectEvent tests this flag to tell a drop during game setup from one mid-match.
		// The intentional branch and the results branch clear it again.
		DidSetMultiplayerData = true;
	}

	public void Disconnect()
	{
		Debug.Log("MultiplayerPlayerManager::Disconnect raised, intentionally disconnecting");
		// Set before disconnecting, so that a later OnDisconnectEvent takes the intentional
		// branch, clears this flag and returns instead of reconnecting.
		DidIntentionalDisconnect = true;
		NetworkConnectionManager.DisconnectFromMatch();

		if (SingleSceneSingleton<NetworkPlayersManager>.Exists)
		{
			SingleSceneSingleton<NetworkPlayersManager>.Instance.LeavePhoton();
		}
	}

	/// <summary>
	/// Checks outcomes in this order: intentional, no data yet, winner's results on screen,
	/// tutorial, and otherwise a reconnection attempt. The first matching branch returns.
	/// </summary>
	void OnDisconnectEvent()
	{
		Debug.Log("MultiplayerPlayerManager::OnDisconnectEvent raised");

		if (DidIntentionalDisconnect)
		{
			Debug.Log("MultiplayerPlayerManager::OnDisconnectEvent disconnect was intentional");
			DidIntentionalDisconnect = false;
			DidSetMultiplayerData = false; // clear this up jsut in case?
			return;
		}

		// if we didn't set multiplayer data, it means we were still setting up the game, nd since we disconnected during that time it's not going to be recoverable
		if (MultiplayerData == null || !DidSetMultiplayerData) 
		{
			Debug.Log("MultiplayerPlayerManager::OnDisconnectEvent disconnect while game was being set up (GameStarter)");
			if (SingleSceneSingleton<GameStarter>.Exists)
			{
				SingleSceneSingleton<GameStarter>.Instance.OnLocalPlayerDisconnected();
			}

			if (SingleSceneSingleton<PrivateGameStarter>.Exists)
			{
				SingleSceneSingleton<PrivateGameStarter>.Instance.OnLocalPlayerDisconnected();
			}
			return;
		}

		// The results check runs only when both the board and the in-game GUI exist; if either is
		// missing, the code falls through to the unexpected-disconnect path.
		if (SingleSceneSingleton<BoardManager>.Exists && SingleSceneSingleton<IngameGUIManager>.Exists)
		{ 
			bool isWinner = SingleSceneSingleton<BoardManager>.Instance.ScoreManager.IsThereAWinner();
			bool isInResults = SingleSceneSingleton<IngameGUIManager>.Instance.IsShowingEndGameResults;
			if (isWinner && isInResults)
			{
				Debug.Log("MultiplayerPlayerManager::OnDisconnectEvent disconnect while already showing results so ignoring");
				DidSetMultiplayerData = false; // clear this up jsut in case?
				return;
			}
		}

		Debug.Log("MultiplayerPlayerManager::OnDisconnectEvent disconnected unexpectedly, should either reconnect or full disconnect");
		MetaAnalytics.SendDisconnectEvent();
		if (TutorialStepMessenger.IsInTutorial)
		{
			// we're in tutorial, too risky to try to reconnect. make it exit match and show popup.
			if (SingleSceneSingleton<GameSimulation>.Exists)
			{
				SingleSceneSingleton<GameSimulation>.Instance.ResetPhases();
			}
			// With the data cleared, a later disconnect event takes the setup branch instead of
			// trying to reconnect.
			MultiplayerData = null;
			ShowDisconnectedPopupAndSwitchTemplate(false);
			return;
		}

		// A further unexpected disconnect while a reconnection is running is ignored here; the
		// running coroutine keeps retrying.
		if (activeReconnectRoutine == null)
		{
			activeReconnectRoutine = StartCoroutine(TryToReconnect());
		}
	}

	/// <summary>
	/// Waits until loading is over, snapshots the board, resets the phases, and retries StartPhoton
	/// until it succeeds or the room is gone. On success it waits for the local player's network
	/// state, then either reloads the board (when alone) or restarts at the reconnectable phase.
	/// </summary>
	IEnumerator TryToReconnect()
	{
		Debug.Log("TryToReconnect Raised, waiting for game to be in good spot to reset phases");

		// The failure exit and the not-in-game exit below remove this message; the multi-player
		// success path replaces its text.
		UISpinner.PushMessage(UISpinnerPriority.PhotonReconnecting, "spinner_photonreconnect_start_message");
		// StartCoroutine runs up to the first yield, so an exit before it would be stored in activeReconnectRoutine.
		yield return null;

		// wait until it's safe to start
		while (GalraTix.SceneGroupLoader.IsLoading)
		{
			yield return null;
		}
		// Both waits poll once per frame; the GameSimulation wait is skipped when no simulation
		// exists.
		while (SingleSceneSingleton<GameSimulation>.Exists && SingleSceneSingleton<GameSimulation>.Instance.IsInALoadingPhase)
		{
			yield return null;
		}

		if (!GalraTixSettings.IsInGame())
		{
			// if at this point we're not in game then it means we went back to menu early
			UISpinner.RemoveMessage(UISpinnerPriority.PhotonReconnecting);
			activeReconnectRoutine = null;
			MultiplayerData = null;
			yield break;
		}

		// get data from board before resetting
		GameSaveData saveData = SingleSceneSingleton<BoardManager>.Instance.GetBoardSaveData();

		Debug.Log("TryToReconnect: retting phases");
		if (SingleSceneSingleton<GameSimulation>.Exists)
		{
			SingleSceneSingleton<GameSimulation>.Instance.ResetPhases();
		}

		// While this static test flag stays set, the coroutine holds here before any connection
		// attempt.
		while (GameController.PHOTON_FORCED_DISCONNECT_TEST)
		{
			yield return null;
		}

		Singleton<BPNetworkConnect>.Instance.SetUseWaitingRoom(false);
		bool allowCreateRoom = MultiplayerData.GetRealPlayerCount() == 1; // only try to create room if everyone else left
		Singleton<BPNetworkConnect>.Instance.SetAllowCreateRoom(allowCreateRoom);

		MultiplayerResponseType responseType = MultiplayerResponseType.Unknown;
		bool endReconnection = false;
		// The loop ends only on Success or PhotonNoRoom. Every other response, Unknown included,
		// waits two seconds and retries with no attempt limit.
		do
		{
			Debug.Log("TryToReconnect: Wait until we are connected with foxglove server");
			// wait until we're online before trying to reconnect photon
			while (SingleSceneSingleton<MetaGame>.Instance.BlockingPopupCount > 0)
			{
				yield return null; // wait until we're back online
			}

			Debug.Log("TryToReconnect: StartPhoton");
			// The StartPhoton callback captures hasResponse and responseType. Each pass resets
			// hasResponse and then polls it every frame until the callback has run.
			bool hasResponse = false;
			Singleton<BPNetworkConnect>.Instance.StartPhoton((MultiplayerResponseType response) =>
			{
				responseType = response;
				hasResponse = true;
			});

			while (!hasResponse)
			{
				yield return null;
			}

			Debug.Log("TryToReconnect: StartPhoton response = " + responseType);

			if (responseType == MultiplayerResponseType.PhotonNoRoom)
			{
				endReconnection = true; // if the game no longer exists, don't keep trying to reconnect
			}
			else if (responseType != MultiplayerResponseType.Success)
			{
				yield return CoroutineUtil.WaitForSeconds(2); // if we couldn't rejoin, try again after 2 seconds (unless the game no longer exists)
			}
		}
		while (!endReconnection && responseType != MultiplayerResponseType.Success);


		Debug.Log("TryToReconnect: StartPhoton final response = " + responseType);
		if (responseType != MultiplayerResponseType.Success)
		{
			Debug.Log("TryToReconnect: Reconnection failed, showing exit popup");

			SettingsModel.CacheCurrentGameData();

			// we tried to reconnect but failed & game is out of time, show failure popup.
			if (PhotonNetwork.connected || PhotonNetwork.connecting)
			{
				Disconnect(); // disconnect first, that's why we cached the game data
			}

			// Passed to the popup so that a vanished room can select a different set of text keys.
			bool isGone = responseType == MultiplayerResponseType.PhotonNoRoom;

			activeReconnectRoutine = null;
			MultiplayerData = null;
			ShowDisconnectedPopupAndSwitchTemplate(isGone);
			UISpinner.RemoveMessage(UISpinnerPriority.PhotonReconnecting);

			MetaAnalytics.SendRoundEndEvent("photonDisconnect");
			MetaAnalytics.SendMatchEndEvent("photonDisconnect");
			yield break;
		}

		// Polls every 0.2 seconds until the local player is reported as Reconnected or
		// InGameAndPlaying.
		var localNetworkState = SingleSceneSingleton<NetworkPlayersManager>.Instance.GetLocalNetworkPlayerState();
		while (localNetworkState != NetworkPlayerState.Reconnected && localNetworkState != NetworkPlayerState.InGameAndPlaying)
		{
			yield return CoroutineUtil.WaitForSecondsRealtime(0.2f);
			localNetworkState = SingleSceneSingleton<NetworkPlayersManager>.Instance.GetLocalNetworkPlayerState();
		}

		// Counted again after reconnecting. When this is the only real player, the board is
		// restored locally from the snapshot taken before ResetPhases.
		bool isAlone = MultiplayerData.GetRealPlayerCount() == 1;
		Debug.Log("TryToReconnect: Reconnection success! uid = " + SingleSceneSingleton<PlayerProfile>.Instance.UID + ", phid = " + PhotonNetwork.player.ID + ", userid = " + PhotonNetwork.player.UserId 
			+ ". isAlone = " + isAlone);

		if(SingleSceneSingleton<BoardManager>.Exists)
		{
			if (isAlone)
			{
				Debug.Log("TryToReconnect: Player is alone, reloading board & handling reconnected.");

				// change phase index to resolve so we end up in the right spot when loading back
				if (SingleSceneSingleton<GameSimulation>.Exists)
				{
					// Example: a resolve phase index of 4 is stored, then decremented, so the save
					// data holds phase 3.
					saveData.currentPhase = (byte)SingleSceneSingleton<GameSimulation>.Instance.GetResolvePhaseIndex();
					saveData.currentPhase -= 1;
				}

				SingleSceneSingleton<BoardManager>.Instance.SyncLoadBoard(saveData);
				SingleSceneSingleton<NetworkPlayersManager>.Instance.HandleReconnected();
			}
			else
			{
				Debug.Log("TryToReconnect: Restarting game simulation at disconnected-phase, where we'll wait for the others");

				UISpinner.UpdateMessage(UISpinnerPriority.PhotonReconnecting, "spinner_photonreconnect_toresolve_message");
				if (SingleSceneSingleton<GameSimulation>.Exists)
				{
					SingleSceneSingleton<GameSimulation>.Instance.StartPlayingAtReconnectablePhase();
				}
			}
		}

		activeReconnectRoutine = null;
	}

	/// <summary>
	/// Chooses the localized key set, with tutorial keys taking precedence over the room-gone flag.
	/// The button callback either stops the tutorial and reloads the template, or loads the menu
	/// unless the menu is already the current template.
	/// </summary>
	void ShowDisconnectedPopupAndSwitchTemplate(bool isPhotonRoomGone)
	{
		bool isInTutorial = TutorialStepMessenger.IsInTutorial;
		string title, message, button;
		if (isInTutorial)
		{
			title		= "popup_photon_disconnect_tutorial_title";
			message		= "popup_photon_disconnect_tutorial_message";
			button		= "popup_photon_disconnect_tutorial_tomenu_button";
		}
		else if (isPhotonRoomGone)
		{
			title		= "popup_photon_disconnect_title";
			message		= "popup_photon_disconnect_message";
			button		= "popup_photon_disconnect_tomenu_button";
		}
		else
		{
			title		= "popup_photon_disconnect_nolongerexists_title";
			message		= "popup_photon_disconnect_nolongerexists_message";
			button		= "popup_photon_disconnect_nolongerexists_tomenu_button";
		}

		TSPopup.PushSingleButtonMessageLocalized(BPPopupPriority.Normal, title, message, button, delegate ()
		{
			if (isInTutorial)
			{
				Singleton<TutorialStepMessenger>.Instance.ForceStopTutorial();
				GalraTix.LaunchSceneScript.ReloadTemplatePostInitialize(this, false);
				// loading this template kills this MultiplayerPlayerManager, don't do anything after here
			}
			else
			{
				if (GalraTixSettings.Current == SingleSceneSingleton<GalraTixSettings>.Instance.Menu)
					return;
				BPLoadProgressor.StartLoad("Menu");
				GalraTix.GalraTixManager.SwitchToTemplate(GalraTixSettings.Current, SingleSceneSingleton<GalraTixSettings>.Instance.Menu, "GUI_LoadingScreen");
			}
		});
	}

    public void OnOtherPhotonPlayerDisconnected(int photonID)
    {
		// Once MultiplayerData with player data has been set, this method does nothing.
		if (MultiplayerData == null || MultiplayerData.playersData == null)
		{
			// while waiting for the other players in setup/gamestarter, see if the first player left 
			// bc the host left, and tell the gameStarter that the game wasn't found
			if (SingleSceneSingleton<GameStarter>.Exists)
			{
				SingleSceneSingleton<GameStarter>.Instance.OnOtherPlayerDisconnected(photonID);
			}
			return;
		}
	}

    /// <summary>
    /// Returns the nickname of the first player flagged as custom-game host, in array order. Falls
    /// back to "Player" when there is no player data or no host.
    /// </summary>
    public string GetCustomGameHostPlayerName()
    {
        if (PlayersData != null)
			foreach (var p in PlayersData)
			{
				if (p.isCustomGameHost)
					return p.nickName;
			}
		// be default
		return "Player";
    }

    /// <summary>
    /// Counts non-null entries with aiControlled set; for example, [human, AI, null, AI] gives 2.
    /// Returns 0 when no MultiplayerData is set.
    /// </summary>
    public int GetAIPlayerCount()
    {
		if (MultiplayerData == null)
			return 0;

		int count = 0;
		foreach (var data in MultiplayerData.playersData)
		{
			if (data != null && data.aiControlled)
				++count;
		}
		return count;
    }

    //----------------------------- DEBUG --------------------------------- //

    [Serializable]
    public class NetworkLog
    {
        public string Origin;
        public int CurrentTurn;
		public int ResentReliableCommands;
		public int BytesLastOp;

		/// <summary>
		/// receivedData lists every player key in the logged node, and receivedDataWithoutEmpty
		/// lists only keys with a non-empty payload. For example, {1:"x", 2:""} gives [1,2] and
		/// [1].
		/// </summary>
		public int[] receivedData;
		public int[] receivedDataWithoutEmpty;

        [Serializable]
        public class NetworkLogPlayerData
        {
            public long uid;
            public int photonId;
            public bool ai;
            public string sClass;
        }
        public NetworkLogPlayerData[] Players;
    }

    /// <summary>
    /// Fills the fields shared by both LogNode overloads: the current turn, the PhotonNetwork
    /// resend and byte counters, and each player's uid, photonId and AI flag. It reads
    /// BoardManager.Instance and MultiplayerData.playersData directly, so it expects both to be
    /// present.
    /// </summary>
    NetworkLog CreateLogNode(string origin)
    {
        NetworkLog log = new NetworkLog();
        log.Origin = origin;
        log.CurrentTurn = SingleSceneSingleton<BoardManager>.Instance.CurrentTurn;
		log.ResentReliableCommands = PhotonNetwork.ResentReliableCommands;
		log.BytesLastOp = PhotonNetwork.networkingPeer.ByteCountLastOperation;

		List<NetworkLog.NetworkLogPlayerData> logPlayersData = new List<NetworkLog.NetworkLogPlayerData>();
        foreach (var p in MultiplayerData.playersData)
        {
            var loggedPlayer = new NetworkLog.NetworkLogPlayerData();
            loggedPlayer.uid = p.uid;
            loggedPlayer.photonId = p.photonId;
            loggedPlayer.ai = p.aiControlled;

            logPlayersData.Add(loggedPlayer);
        }

        log.Players = logPlayersData.ToArray();
        return log;
    }
    public void LogNode(string origin, NetworkSyncDataNode node)
    {
        NetworkLog log = CreateLogNode(origin);

        List<int> receivedData = new List<int>();
        List<int> receivedDataWithoutEmpty = new List<int>();
        foreach (var p in node.playersData)
        {
            receivedData.Add(p.Key);
            if (!string.IsNullOrEmpty(p.Value))
            {
                receivedDataWithoutEmpty.Add(p.Key);
            }
        }

        log.receivedData = receivedData.ToArray();
        log.receivedDataWithoutEmpty = receivedDataWithoutEmpty.ToArray();

        // JsonUtility writes only public fields of types marked Serializable, which is why
        // NetworkLog and its nested player class are marked and use public fields.
        string log_string = UnityEngine.JsonUtility.ToJson(log);
        Debug.Log("NETWORK LOG: " + log_string);
    }

    public void LogNode(string origin, NetworkSyncByteDataNode node)
    {
        NetworkLog log = CreateLogNode(origin);

        List<int> receivedData = new List<int>();
        List<int> receivedDataWithoutEmpty = new List<int>();
        foreach (var p in node.playersData)
        {
            receivedData.Add(p.Key);

            // A byte payload counts as empty when it is null or has zero length, matching the
            // IsNullOrEmpty test in the string overload.
            if (p.Value != null && p.Value.Length > 0)
            {
                receivedDataWithoutEmpty.Add(p.Key);
            }
        }

        log.receivedData = receivedData.ToArray();
        log.receivedDataWithoutEmpty = receivedDataWithoutEmpty.ToArray();

        string log_string = UnityEngine.JsonUtility.ToJson(log);
        Debug.Log("NETWORK LOG: " + log_string);
    }
}

[Serializable]
public class MultiplayerStaticData
{
    public int matchMakingIndex;
    public int uiIndex;
    public long photonRegion;
    public string nickName;
    public bool isCustomGameHost;
    public MatchAnteIdentifier matchAnte = MatchAnteIdentifier.CopperCreekAnte;
}

[Serializable]
public class PrivateRoomData
{
    public int randomSeed;
}
