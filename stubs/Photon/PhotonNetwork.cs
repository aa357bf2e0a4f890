// Stand-in for Photon PUN classic (PhotonNetwork): the game server and relay become an in-process relay,
// like PUN's offline mode. Connecting reaches the master at once; rooms live in this process and hold the
// local player (its UserId is the AuthValues user id the game sets); raised events come back to the
// OnEventCall listeners when the local player is among the receivers asked for; ServerTimestamp reads the
// engine's realtime clock. Each operation completes on the next frame (PhotonHandler.Update), and its
// callback (OnConnectedToMaster, OnJoinedRoom, OnPhotonJoinRoomFailed, OnLeftRoom,
// OnDisconnectedFromPhoton, ...) is sent by name to every MonoBehaviour, as PUN does.
using System;
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
	public delegate void EventCallback(byte eventCode, object content, int senderId);

	/// <summary>Listeners of raised events.</summary>
	public static EventCallback OnEventCall;

	public static ServerSettings PhotonServerSettings = new ServerSettings();
	public static PhotonLogLevel logLevel = PhotonLogLevel.ErrorsOnly;
	public static int QuickResends;
	public static int MaxResendsBeforeDisconnect = 5;
	public static float BackgroundTimeout = 60f;
	public static AuthenticationValues AuthValues;

	private static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
	private static readonly Queue<Action> pending = new Queue<Action>();
	private static ClientState state = ClientState.PeerCreated;
	private static Room currentRoom;
	private static PhotonPlayer localPlayer = new PhotonPlayer(-1, null);

	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();

	/// <summary>Nothing is resent in-process.</summary>
	public static int ResentReliableCommands
	{
		get { return 0; }
	}

	public static ConnectionState connectionState
	{
		get
		{
			switch (state)
			{
				case ClientState.ConnectingToMasterserver:
					return ConnectionState.Connecting;
				case ClientState.ConnectedToMaster:
				case ClientState.Joining:
				case ClientState.Joined:
				case ClientState.DisconnectingFromGameserver:
					return ConnectionState.Connected;
				case ClientState.Disconnecting:
					return ConnectionState.Disconnecting;
				default:
					return ConnectionState.Disconnected;
			}
		}
	}

	public static ClientState connectionStateDetailed
	{
		get { return state; }
	}

	public static bool connected
	{
		get { return connectionState == ConnectionState.Connected; }
	}

	public static bool connecting
	{
		get { return state == ClientState.ConnectingToMasterserver; }
	}

	/// <summary>Ready for operations: on the master server or in a room.</summary>
	public static bool connectedAndReady
	{
		get { return state == ClientState.ConnectedToMaster || state == ClientState.Joined; }
	}

	/// <summary>The local player; its ID is -1 outside a room.</summary>
	public static PhotonPlayer player
	{
		get { return localPlayer; }
	}

	public static Room room
	{
		get { return state == ClientState.Joined ? currentRoom : null; }
	}

	/// <summary>The room's players by ID; empty outside a room.</summary>
	public static PhotonPlayer[] playerList
	{
		get { return room != null ? currentRoom.players.ToArray() : new PhotonPlayer[0]; }
	}

	/// <summary>The room's player with the lowest ID.</summary>
	public static PhotonPlayer masterClient
	{
		get { return room != null && currentRoom.players.Count > 0 ? currentRoom.players[0] : null; }
	}

	/// <summary>Milliseconds of the engine's realtime clock; wraps like the server's int timestamp.</summary>
	public static int ServerTimestamp
	{
		get { return unchecked((int)(long)(Time.realtimeSinceStartup * 1000.0)); }
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (state != ClientState.PeerCreated && state != ClientState.Disconnected)
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while disconnected. Current state: " + state);
			return false;
		}
		PhotonHandler.Ensure();
		state = ClientState.ConnectingToMasterserver;
		string userId = AuthValues != null && !string.IsNullOrEmpty(AuthValues.UserId) ? AuthValues.UserId : Guid.NewGuid().ToString();
		localPlayer = new PhotonPlayer(-1, userId);
		pending.Enqueue(() =>
		{
			if (state != ClientState.ConnectingToMasterserver)
			{
				return;
			}
			state = ClientState.ConnectedToMaster;
			SendMonoMessage("OnConnectedToMaster");
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		return Join(roomName, null, false);
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		return Join(roomName, roomOptions, true);
	}

	private static bool Join(string roomName, RoomOptions roomOptions, bool create)
	{
		if (state != ClientState.ConnectedToMaster || string.IsNullOrEmpty(roomName))
		{
			Debug.LogError("Join failed. Client is not on the master server or the room name is empty. State: " + state);
			return false;
		}
		state = ClientState.Joining;
		pending.Enqueue(() =>
		{
			if (state != ClientState.Joining)
			{
				return;
			}
			Room target;
			if (!rooms.TryGetValue(roomName, out target))
			{
				if (!create)
				{
					JoinFailed(ErrorCode.GameDoesNotExist, "Game does not exist");
					return;
				}
				target = new Room(roomName, roomOptions);
				rooms.Add(roomName, target);
			}
			else if (target.MaxPlayers > 0 && target.PlayerCount >= target.MaxPlayers)
			{
				JoinFailed(ErrorCode.GameFull, "Game full");
				return;
			}
			localPlayer.ID = ++target.lastActorId;
			target.players.Add(localPlayer);
			currentRoom = target;
			state = ClientState.Joined;
			SendMonoMessage("OnJoinedRoom");
		});
		return true;
	}

	private static void JoinFailed(int code, string message)
	{
		state = ClientState.ConnectedToMaster;
		SendMonoMessage("OnPhotonJoinRoomFailed", (object)new object[] { (short)code, message });
	}

	/// <summary>
	/// Leaves the room (OnLeftRoom) and disconnects (OnDisconnectedFromPhoton) on the next frame.
	/// </summary>
	public static void Disconnect()
	{
		if (state == ClientState.PeerCreated || state == ClientState.Disconnected || state == ClientState.Disconnecting)
		{
			return;
		}
		state = ClientState.Disconnecting;
		pending.Enqueue(() =>
		{
			bool wasInRoom = LeaveCurrentRoom();
			state = ClientState.Disconnected;
			if (wasInRoom)
			{
				SendMonoMessage("OnLeftRoom");
			}
			SendMonoMessage("OnDisconnectedFromPhoton");
		});
	}

	/// <summary>
	/// The master client closes another player's connection. Every player in this process is the
	/// local one, so there is never another player to close.
	/// </summary>
	public static bool CloseConnection(PhotonPlayer kickPlayer)
	{
		if (room == null || masterClient != localPlayer || kickPlayer == null || kickPlayer == localPlayer || !currentRoom.players.Contains(kickPlayer))
		{
			Debug.LogError("CloseConnection: only the master client can close another player's connection in the room.");
			return false;
		}
		return true;
	}

	/// <summary>
	/// Sends an event to the room's players chosen by the options (no options: all but the sender).
	/// When the local player is among them, OnEventCall gets the event on the next frame.
	/// </summary>
	public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
	{
		if (room == null || eventCode >= 200)
		{
			Debug.LogWarning("RaiseEvent() failed. Your event is not being sent! Check if your are in a room and the event code is below 200.");
			return false;
		}
		ReceiverGroup receivers = options != null ? options.Receivers : ReceiverGroup.Others;
		bool toLocal = receivers == ReceiverGroup.All || (receivers == ReceiverGroup.MasterClient && masterClient == localPlayer);
		if (toLocal)
		{
			object content = eventContent is Array array ? array.Clone() : eventContent;
			int senderId = localPlayer.ID;
			pending.Enqueue(() =>
			{
				if (OnEventCall != null)
				{
					OnEventCall(eventCode, content, senderId);
				}
			});
		}
		return true;
	}

	private static bool LeaveCurrentRoom()
	{
		if (currentRoom == null)
		{
			return false;
		}
		currentRoom.players.Remove(localPlayer);
		if (currentRoom.PlayerCount == 0)
		{
			rooms.Remove(currentRoom.Name);
		}
		currentRoom = null;
		localPlayer.ID = -1;
		return true;
	}

	/// <summary>
	/// Runs the operations queued before this frame; called by PhotonHandler.Update.
	/// </summary>
	internal static void Service()
	{
		int count = pending.Count;
		for (int i = 0; i < count && pending.Count > 0; i++)
		{
			pending.Dequeue()();
		}
	}

	/// <summary>
	/// Called when the handler goes away (the engine's world was torn down): the connection ends
	/// without callbacks, since the objects that would hear them are gone.
	/// </summary>
	internal static void Shutdown()
	{
		pending.Clear();
		LeaveCurrentRoom();
		rooms.Clear();
		state = ClientState.PeerCreated;
		localPlayer = new PhotonPlayer(-1, null);
	}

	/// <summary>
	/// Calls the method of that name, private ones too, on every MonoBehaviour that has one.
	/// </summary>
	internal static void SendMonoMessage(string methodName, params object[] args)
	{
		foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			if (behaviour == null)
			{
				continue;
			}
			MethodInfo method = FindMethod(behaviour.GetType(), methodName, args.Length);
			if (method == null)
			{
				continue;
			}
			try
			{
				method.Invoke(behaviour, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}
	}

	private static MethodInfo FindMethod(Type type, string methodName, int parameterCount)
	{
		for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
		{
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (method.Name == methodName && method.GetParameters().Length == parameterCount)
				{
					return method;
				}
			}
		}
		return null;
	}
}
