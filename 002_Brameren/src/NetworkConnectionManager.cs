/*
 * Runs one pending request to get into a named Photon room. SetupMatch stores the request in
 * currentSetupMatchData and starts or reuses a connection, and OnConnectedToMaster moves on to
 * SetupRoom. The join then ends either in OnJoinedRoom, which runs the success callback, or in one
 * of the failure handlers, which run the failed callback. Each of these paths clears
 * currentSetupMatchData, so later callbacks for the same attempt find nothing to act on. A
 * disconnect while a request is still pending is reported as a failure; any other disconnect is
 * passed on through OnDisconnectEvent.
 */
using Opencoding.CommandHandlerSystem;
using System;
using UnityEngine;

public class NetworkConnectionManager : SingleSceneSingleton<NetworkConnectionManager>
{
    public const string PHOTON_APP_ID = "YOUR_PHOTON_APP_ID";

    private SetupMatchData currentSetupMatchData;

    public event Action OnDisconnectEvent;

    protected override void Awake()
    {
        this.SetInstance(this);

        // Loads the forced region before any connection is made, so SetupPhotonConnection sees it
        // on the first match request.
        NetworkPingPhotonRegions.InitForcedRegionHandling();

        PhotonNetwork.PhotonServerSettings.AppID = PHOTON_APP_ID;
        // Photon resend and background-timeout settings are set here in Awake, before this class
        // starts any connection.
        PhotonNetwork.QuickResends = 2;
        PhotonNetwork.MaxResendsBeforeDisconnect = 7;
        PhotonNetwork.BackgroundTimeout = 10f;
    }

    protected override void OnDestroy()
    {
        // Making sure we disconnect when the instance gets destroyed (just in case).
        if (PhotonNetwork.connected)
        {
            Debug.Log("PhotonNetwork.Disconnect OnDestroy");
            PhotonNetwork.Disconnect();
        }
        CommandHandlers.UnregisterCommandHandlers(typeof(NetworkConnectionManager));
        base.OnDestroy();
    }

    /// <summary>
    /// The call is ignored when no instance exists or while another request is pending, and then
    /// neither callback runs. A photonRegion of -1 means no explicit region; any other value is
    /// cast to CloudRegionCode and overrides both the best and the forced region.
    /// </summary>
    public static void SetupMatch(string roomName, byte numberOfPlayers, Action successCallback, Action<NetworkConnectionErrorTypes> failedCallback, long photonRegion, bool allowCreateRoom)
    {
        if (!Exists)
        {
            return;
        }

        if (Instance.currentSetupMatchData != null)
        {
            return;
        }

        // The request stays stored until a success or failure path clears it, and that clearing is
        // what lets a new SetupMatch through the pending check. numberOfPlayers is always
        // overwritten here, so the default in SetupMatchData never reaches SetupRoom.
        SetupMatchData setupMatchData = new SetupMatchData();
        setupMatchData.roomName = roomName;
        setupMatchData.numberOfPlayers = numberOfPlayers;
        setupMatchData.successCallback = successCallback;
        setupMatchData.failedCallback = failedCallback;
        setupMatchData.allowCreateRoom = allowCreateRoom;
        Instance.currentSetupMatchData = setupMatchData;

        Instance.SetupPhotonConnection(photonRegion);
    }

    /// <summary>
    /// Clears the reconnect spinner message even when no instance exists. The disconnect then
    /// reaches OnDisconnectedFromPhoton, which reports a failure if a request is still pending and
    /// otherwise raises OnDisconnectEvent.
    /// </summary>
    public static void DisconnectFromMatch()
    {
        UISpinner.RemoveMessage(UISpinnerPriority.PhotonReconnecting);
        if (!Exists)
        {
            return;
        }
        Debug.Log("PhotonNetwork.Disconnect DisconnectFromMatch");
        PhotonNetwork.Disconnect();
    }

    private void SetupPhotonConnection(long photonRegion)
    {
        // A fresh connection is started only when Photon is neither connecting nor connected;
        // otherwise the room step is tried straight away.
        if (PhotonNetwork.connectionState != ConnectionState.Connecting && PhotonNetwork.connectionState != ConnectionState.Connected)
        {
            // Region choice works in layers: the best region from preferences, replaced by the
            // forced region if one is set, then replaced by photonRegion unless it is -1. For
            // example, with no forced region and photonRegion -1, the preference value is used
            // unchanged.
            if (NetworkPingPhotonRegions.ForcedRegion == CloudRegionCode.none)
            {
                PhotonNetwork.PhotonServerSettings.PreferredRegion = PhotonHandler.BestRegionCodeInPreferences;
            }
            else
            {
                PhotonNetwork.PhotonServerSettings.PreferredRegion = NetworkPingPhotonRegions.ForcedRegion;
            }

            if (photonRegion != -1)
            {
                PhotonNetwork.PhotonServerSettings.PreferredRegion = (CloudRegionCode)photonRegion;
            }

            string appVersion = "1.1.29290";
            Debug.Log("ConnectUsingSettings with region: " + PhotonNetwork.PhotonServerSettings.PreferredRegion);

            // The profile UID becomes the Photon user id. With PublishUserId set in SetupRoom
            // other clients can read it, and NetworkPlayersManager.GetPhotonPlayerUID parses it
            // back into a long.
            PhotonNetwork.AuthValues = new AuthenticationValues(SingleSceneSingleton<PlayerProfile>.Instance.UID.ToString());
            PhotonNetwork.PhotonServerSettings.HostType = ServerSettings.HostingOption.PhotonCloud;

            // The result arrives later through OnConnectedToMaster or, on failure, through
            // OnDisconnectedFromPhoton.
            PhotonNetwork.ConnectUsingSettings(appVersion);
        }
        else if (currentSetupMatchData != null)
        {
            SetupRoom();
        }
    }

    /// <summary>
    /// Joins the requested room and creates it only when allowCreateRoom is set. The room is
    /// hidden, so other clients can only reach it by its exact name.
    /// </summary>
    private void SetupRoom()
    {
        if (currentSetupMatchData == null)
        {
            return;
        }

        RoomOptions roomOptions = new RoomOptions();
        roomOptions.IsVisible = false;
        roomOptions.MaxPlayers = currentSetupMatchData.numberOfPlayers;
        roomOptions.PublishUserId = true;

        bool result = false;

        if (currentSetupMatchData.allowCreateRoom)
        {
            result = PhotonNetwork.JoinOrCreateRoom(currentSetupMatchData.roomName, roomOptions, null);
        }
        else
        {
            result = PhotonNetwork.JoinRoom(currentSetupMatchData.roomName);
        }

        // A false result means the operation was not sent, so the failure is reported at once
        // instead of waiting for a Photon failure callback.
        if (!result)
        {
            if (currentSetupMatchData == null)
            {
                return;
            }

            // Just in case, we should cache this callback since CreateRoomFailed might set
            // the setup match data to null
            Action<NetworkConnectionErrorTypes> failedCallback = currentSetupMatchData.failedCallback;

            currentSetupMatchData = null;

            if (failedCallback != null)
            {
                failedCallback(NetworkConnectionErrorTypes.PhotonError);
            }
        }
    }

    /// <summary>
    /// Photon callback, invoked by name once the room is joined. The request is cleared only after
    /// the success callback has run.
    /// </summary>
    private void OnJoinedRoom()
    {
        Debug.Log("NetworkConnectionManager::OnJoinedRoom currentSetupMatchData == null: " + (currentSetupMatchData == null));
        if (currentSetupMatchData == null)
        {
            return;
        }

        if (currentSetupMatchData.successCallback != null)
        {
            currentSetupMatchData.successCallback();
        }

        currentSetupMatchData = null;
    }

    private void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        Debug.Log("OnPhotonCreateRoomFailed");
        CreateRoomFailed(NetworkConnectionErrorTypes.PhotonError);
    }

    private void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        Debug.Log("OnPhotonJoinRoomFailed");
        // The first element is the Photon error code, unboxed as a short.
        short errorCode = (short)codeAndMsg[0];
        switch (errorCode)
        {
            // Closed or missing rooms are reported as PhotonNoRoom, so callers can tell them apart
            // from other errors.
            case ErrorCode.GameClosed:
            case ErrorCode.GameDoesNotExist:
                CreateRoomFailed(NetworkConnectionErrorTypes.PhotonNoRoom);
                break;
            default:
                CreateRoomFailed(NetworkConnectionErrorTypes.PhotonError);
                break;
        }
    }

    /// <summary>
    /// Shared failure path. The callback is read first and the request cleared before it runs, so
    /// the callback may start a new SetupMatch. A second failure report for the same attempt finds
    /// null and does nothing.
    /// </summary>
    private void CreateRoomFailed(NetworkConnectionErrorTypes errorType)
    {
        Debug.Log("CreateRoomFailed errType: " + errorType + ", currentSetupMatchData == null? " + (currentSetupMatchData == null));
        if (currentSetupMatchData == null)
        {
            return;
        }

        Action<NetworkConnectionErrorTypes> failedCallback = currentSetupMatchData.failedCallback;

        currentSetupMatchData = null;

        if (failedCallback != null)
        {
            failedCallback(errorType);
        }
    }

    private void OnConnectedToMaster()
    {
        // While a region ping test is waiting, the master connection belongs to
        // NetworkPingPhotonRegions and no room step is taken.
        if (NetworkPingPhotonRegions.OnConnectedToMaster())
        {
            return;
        }

        if (currentSetupMatchData != null)
        {
            SetupRoom();
        }
        else
        {
            Debug.LogError("NetworkConnectionManager::OnConnectedToMaster raised but unexpected!");
        }
    }

    private void OnDisconnectedFromPhoton()
    {
        UISpinner.RemoveMessage(UISpinnerPriority.PhotonReconnecting);
        Debug.Log("Disconnected from Photon. Logging info on photon now:");
        Debug.Log("PhotonNetwork.ResentReliableCommands = " + PhotonNetwork.ResentReliableCommands);
        Debug.Log("PhotonNetwork.networkingPeer.ByteCountLastOperation = " + (PhotonNetwork.networkingPeer == null ? "NULL" : PhotonNetwork.networkingPeer.ByteCountLastOperation + ""));
        // A disconnect during setup counts as a failed match request and does not raise
        // OnDisconnectEvent.
        if (currentSetupMatchData != null)
        {
            Debug.Log("Disconnected from Photon but currentSetupMatchData != null");
            CreateRoomFailed(NetworkConnectionErrorTypes.PhotonError);
        }
        else if (OnDisconnectEvent != null)
        {
            OnDisconnectEvent();
        }
    }

    /// <summary>
    /// False when no manager instance exists, which also makes NetworkPlayersManager.PhotonRoom
    /// null.
    /// </summary>
    public static bool IsConnectedAndReady
    {
        get
        {
            if (!Exists)
            {
                return false;
            }

            return PhotonNetwork.connectedAndReady;
        }
    }

    /// <summary>
    /// Parameters of the single pending match request.
    /// </summary>
    private class SetupMatchData
    {
        public byte numberOfPlayers = 4;

        public Action successCallback;
        public Action<NetworkConnectionErrorTypes> failedCallback;
        public string roomName;
        public bool allowCreateRoom;
    }
}
