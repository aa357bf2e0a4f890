// Stand-in for Photon PUN classic: the settings, players, rooms and option types the game uses.
using System.Collections.Generic;
using ExitGames.Client.Photon;

/// <summary>
/// The connection settings PUN reads on connect. The in-process relay keeps them as values.
/// </summary>
public class ServerSettings
{
	public enum HostingOption { NotSet, PhotonCloud, SelfHosted, OfflineMode, BestRegion }

	public string AppID = string.Empty;
	public HostingOption HostType = HostingOption.NotSet;
	public CloudRegionCode PreferredRegion = CloudRegionCode.none;
	public PhotonLogLevel PunLogging = PhotonLogLevel.ErrorsOnly;
	public DebugLevel NetworkLogging = DebugLevel.ERROR;
}

/// <summary>
/// The connection's low-level peer: its log level and the size of the last operation sent.
/// Nothing goes over a wire in this build, so no bytes are counted.
/// </summary>
public class NetworkingPeer
{
	public DebugLevel DebugOut = DebugLevel.ERROR;
	public int ByteCountLastOperation { get { return 0; } }
}

/// <summary>
/// The user id the client authenticates with; it becomes the local player's UserId.
/// </summary>
public class AuthenticationValues
{
	public string UserId { get; set; }

	public AuthenticationValues(string userId)
	{
		UserId = userId;
	}
}

public class RoomOptions
{
	public bool IsVisible = true;
	/// <summary>0 means no limit.</summary>
	public byte MaxPlayers;
	public bool PublishUserId;
}

public class TypedLobby
{
}

/// <summary>
/// Who gets a raised event. No options (or Others) means every player in the room but the sender.
/// </summary>
public class RaiseEventOptions
{
	public ReceiverGroup Receivers = ReceiverGroup.Others;
}

/// <summary>
/// Operation error codes PUN reports in the failure callbacks.
/// </summary>
public static class ErrorCode
{
	public const int GameFull = 32765;
	public const int GameClosed = 32764;
	public const int GameDoesNotExist = 32758;
}

/// <summary>
/// The client's detailed state on its way between the master server and a room.
/// </summary>
public enum ClientState
{
	PeerCreated,
	ConnectingToMasterserver,
	ConnectedToMaster,
	Joining,
	Joined,
	DisconnectingFromGameserver,
	Disconnecting,
	Disconnected
}

public class PhotonPlayer
{
	public int ID { get; internal set; }
	public string UserId { get; internal set; }
	public Hashtable CustomProperties { get; } = new Hashtable();

	internal PhotonPlayer(int id, string userId)
	{
		ID = id;
		UserId = userId;
	}

	/// <summary>
	/// Merges the given properties into this player's; a null value removes its key.
	/// </summary>
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		Room.Merge(CustomProperties, propertiesToSet);
	}
}

/// <summary>
/// A room on the in-process relay. It lives while players are in it.
/// </summary>
public class Room
{
	public string Name { get; }
	public int MaxPlayers { get; }
	public Hashtable CustomProperties { get; } = new Hashtable();
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal int lastActorId;

	public int PlayerCount { get { return players.Count; } }

	internal Room(string name, RoomOptions options)
	{
		Name = name;
		MaxPlayers = options != null ? options.MaxPlayers : 0;
	}

	/// <summary>
	/// Merges the given properties into the room's; a null value removes its key. With expected
	/// properties, nothing is set unless each expected key holds the expected value.
	/// </summary>
	public bool SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
	{
		if (propertiesToSet == null)
		{
			return false;
		}
		if (expectedValues != null)
		{
			foreach (KeyValuePair<object, object> expected in expectedValues)
			{
				if (!Equals(CustomProperties[expected.Key], expected.Value))
				{
					return false;
				}
			}
		}
		Merge(CustomProperties, propertiesToSet);
		return true;
	}

	internal static void Merge(Hashtable target, Hashtable source)
	{
		if (source == null)
		{
			return;
		}
		foreach (KeyValuePair<object, object> entry in source)
		{
			if (entry.Value == null)
			{
				target.Remove(entry.Key);
			}
			else
			{
				target[entry.Key] = entry.Value;
			}
		}
	}
}

/// <summary>
/// The stream an observed object writes its state to (no observed objects are synced in this build).
/// </summary>
public class PhotonStream
{
}

public class PhotonMessageInfo
{
}
