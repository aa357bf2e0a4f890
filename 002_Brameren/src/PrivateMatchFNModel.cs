/*
 * Tracks private-match invites and sends the lobby host, invite, accept and decline requests to
 * the server. Invites arrive two ways: push messages are parsed by OnPushMessage into
 * pushedInvites, and the profile section key "pm-invites" holds the invite list as JSON strings.
 * Each OnProfileChanged call first hands buffered pushes to the new/declined events, then rebuilds
 * gameInvites whenever the JSON list differs from the last one seen, and raises
 * OnPlayerInvitesUpdated. Each server method wraps UserData.Execute and maps the reply's error
 * string and flag keys onto a boolean callback. Invite lookups skip declined invites and any
 * invite older than the timeout setting minus ten seconds.
 */
using Brameren;
using System;
using System.Collections.Generic;
using TSFoxgloveExtensions;
using UnityEngine;
using DataChange = Brameren.Dataset.DataChange;
using Debug = UnityEngine.Debug;

public class PrivateMatchFNModel : BaseFoxgloveNetworkModel
{
	private const float GAME_EVENT_CHECK_INTERVAL = 10f;

	/// <summary>
	/// Invites parsed from the profile's "pm-invites" JSON list; rebuilt only when that list
	/// changes, and trimmed locally by accept and decline.
	/// </summary>
	private List<ServerGameInvite> gameInvites = new List<ServerGameInvite>();

	/// <summary>
	/// Invites parsed from push messages, held until the next OnProfileChanged dispatches them and
	/// clears the list.
	/// </summary>
	private List<ServerGameInvite> pushedInvites = new List<ServerGameInvite>();

	/// <summary>
	/// Raised for pushed invites of type "pm-invite-cancel" as well as "pm-invite-decline".
	/// </summary>
	public Action<ServerGameInvite> OnPlayerInviteDeclined;

	public Action<ServerGameInvite> OnNewPlayerInvite;

	public Action OnPlayerInvitesUpdated;

	/// <summary>
	/// Raw JSON strings from the last rebuild; null until the first profile change, which forces
	/// that first rebuild.
	/// </summary>
	private List<string> previousGameInvites;

	public PrivateMatchFNModel(Dataset userData) : base(userData)
	{
	}

	/// <summary>
	/// Pushes are dispatched before the profile list is read, so handlers of the new or declined
	/// events see gameInvites as it was before this call's rebuild.
	/// </summary>
	public override void OnProfileChanged(DataSection ds)
	{
		// Any buffered push forces a rebuild and an OnPlayerInvitesUpdated event, even when the
		// stored JSON list is unchanged.
		bool invitesChanged = this.pushedInvites.Count > 0;
		foreach (ServerGameInvite pushedInvite in this.pushedInvites)
		{
			if (pushedInvite.type == "pm-invite")
			{
				if (this.OnNewPlayerInvite != null)
				{
					this.OnNewPlayerInvite(pushedInvite);
				}
			}
			else if (pushedInvite.type == "pm-invite-cancel")
			{
				if (this.OnPlayerInviteDeclined != null)
				{
					this.OnPlayerInviteDeclined(pushedInvite);
				}
			}
			else if (pushedInvite.type == "pm-invite-decline" && this.OnPlayerInviteDeclined != null)
			{
				this.OnPlayerInviteDeclined(pushedInvite);
			}
		}
		// Clearing here means each pushed invite reaches the handlers only once.
		this.pushedInvites.Clear();
		List<string> inviteJsons = new List<string>();
		ds.Get("pm-invites", inviteJsons);
		// The list counts as changed when it is the first one, its count differs, or any string
		// differs at the same position; the same invites in a new order count as a change.
		if (this.previousGameInvites == null)
		{
			invitesChanged = true;
		}
		else if (inviteJsons.Count != this.previousGameInvites.Count)
		{
			invitesChanged = true;
		}
		else if (inviteJsons.Count == this.previousGameInvites.Count)
		{
			for (int i = 0; i < inviteJsons.Count; i++)
			{
				if (inviteJsons[i] != this.previousGameInvites[i])
				{
					invitesChanged = true;
					break;
				}
			}
		}
		if (invitesChanged)
		{
			// The fresh list becomes the baseline for the next comparison, and gameInvites is
			// rebuilt from scratch, so local removals from accept or decline are replaced by the
			// server's list.
			this.previousGameInvites = inviteJsons;
			this.gameInvites.Clear();
			foreach (string inviteJson in inviteJsons)
			{
				ServerGameInvite invite = JsonUtility.FromJson<ServerGameInvite>(inviteJson);
				this.gameInvites.Add(invite);
			}
			if (this.OnPlayerInvitesUpdated != null)
			{
				this.OnPlayerInvitesUpdated();
			}
		}
	}

	/// <summary>
	/// Calls back (true, matchId) on success; a declined gold top-up gives (false, "cancelled"),
	/// and every server-side failure gives (false, null).
	/// </summary>
	public void HostMatch(Action<bool, string> callback)
	{
		long cost = 0L;
		DataManager.SettingsModel.TryGetValue(SettingsIdentifier.PRIVATE_MATCH_COST, out cost);
		// The cost setting keeps 0 if it is absent, so any non-negative gold balance passes the
		// check.
		if (SingleSceneSingleton<PlayerProfile>.Instance.Gold.value < cost)
		{
			long shortfall = cost - SingleSceneSingleton<PlayerProfile>.Instance.Gold.value;
			// For example, with a cost of 500 and 320 gold, the popup asks for a shortfall of 180.
			// A result of 1 runs HostMatch again, which repeats the gold check before any request
			// is sent.
			BPPopup.PushNotEnoughCurrencyMessage(BPCurrencyType.Gold, shortfall, delegate(int result)
			{
				if (result == 1)
				{
					this.HostMatch(callback);
				}
				else if (callback != null)
				{
					callback(false, "cancelled");
				}
			}, null, null);
			return;
		}
		// The request carries no body; the server decides the cost and returns the new match id.
		base.UserData.Execute("private match lobby host", delegate(Json json)
		{
		}, delegate(string error, Dictionary<string, ParseNode> recv, List<DataChange> changes)
		{
			if (!string.IsNullOrEmpty(error))
			{
				Debug.LogError("HostMatch error = " + error);
				if (callback != null)
				{
					callback(false, null);
				}
			}
			else
			{
				int noGold = 0;
				// A NO_GOLD flag of 1 fails the call even without a transport error. A reply that
				// has no matchId, or an empty one, also fails.
				if (recv.TryGetValue<int>("NO_GOLD", out noGold) && noGold == 1)
				{
					Debug.LogError("HostMatch not enough gold! This should have already been handled on client side check?!");
					if (callback != null)
					{
						callback(false, null);
					}
				}
				else
				{
					string matchId = null;
					if (!recv.TryGetValue<string>("matchId", out matchId) || string.IsNullOrEmpty(matchId))
					{
						Debug.LogError("HostMatch no match id");
						if (callback != null)
						{
							callback(false, null);
						}
					}
					else
					{
						Debug.Log("HostMatch success!");
						if (callback != null)
						{
							callback(true, matchId);
						}
					}
				}
			}
		});
	}

	/// <summary>
	/// The callback's first value is request success and the second is the server's canStartMatch
	/// flag. That flag is true only when the server returns exactly 1.
	/// </summary>
	public void ClearHostedMatch(bool isCancelledMatch, List<long> invitedPlayerUIDs, Action<bool, bool> callback)
	{
		base.UserData.Execute("private match lobby clear", delegate(Json json)
		{
			json.Name("isCancelled").Value(isCancelledMatch);
			json.Name("invitedPlayerUIDs").ArrayValue<long>(invitedPlayerUIDs);
		}, delegate(string error, Dictionary<string, ParseNode> recv, List<DataChange> changes)
		{
			if (!string.IsNullOrEmpty(error))
			{
				Debug.LogError("ClearHostedMatch error = " + error);
				if (callback != null)
				{
					callback(false, false);
				}
			}
			else
			{
				Debug.Log("ClearHostedMatch success!");
				bool canStartMatch = false;
				int canStartMatchValue = 0;
				if (recv.TryGetValue<int>("canStartMatch", out canStartMatchValue) && canStartMatchValue == 1)
				{
					canStartMatch = true;
				}
				if (callback != null)
				{
					callback(true, canStartMatch);
				}
			}
		});
	}

	/// <summary>
	/// Fails at once without contacting the server when no private lobby manager exists or it has
	/// no local player data.
	/// </summary>
	public void InvitePlayerToCurrentMatch(int playerIndex, long inviteUID, Action<bool> callback)
	{
		if (!SingleSceneSingleton<NetworkPrivateLobbyManager>.Exists || SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.LocalPlayerData == null)
		{
			if (callback != null)
			{
				callback(false);
			}
			return;
		}
		// The region is read when the method is called, not when the request body is written.
		long photonRegion = SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.LocalPlayerData.photonRegion;
		base.UserData.Execute("private match host invite", delegate(Json json)
		{
			json.Name("playerIndex").Value((long)playerIndex);
			// The invite UID is sent as a string, matching the string-typed UID fields of
			// ServerGameInvite.
			json.Name("inviteUID").Value(inviteUID.ToString());
			json.Name("photonRegion").Value(photonRegion);
		}, delegate(string error, Dictionary<string, ParseNode> recv, List<DataChange> changes)
		{
			if (!string.IsNullOrEmpty(error))
			{
				Debug.LogError("InvitePlayerToCurrentMatch error = " + error);
				if (callback != null)
				{
					callback(false);
				}
			}
			else
			{
				int invalidMatchId = 0;
				if (recv.TryGetValue<int>("INVALID_MATCHID", out invalidMatchId) && invalidMatchId == 1)
				{
					Debug.LogError("InvitePlayerToCurrentMatch INVALID_MATCHID");
					if (callback != null)
					{
						callback(false);
					}
				}
				else
				{
					Debug.Log("InvitePlayerToCurrentMatch success!");
					if (callback != null)
					{
						callback(true);
					}
				}
			}
		});
	}

	public void CancelInvitePlayerToCurrentMatch(long inviteUID, Action<bool> callback)
	{
		base.UserData.Execute("private match host cancel invite", delegate(Json json)
		{
			json.Name("inviteUID").Value(inviteUID.ToString());
		}, delegate(string error, Dictionary<string, ParseNode> recv, List<DataChange> changes)
		{
			if (!string.IsNullOrEmpty(error))
			{
				Debug.LogError("CancelInvitePlayerToCurrentMatch error = " + error);
				if (callback != null)
				{
					callback(false);
				}
			}
			else
			{
				int invalidMatchId = 0;
				if (recv.TryGetValue<int>("INVALID_MATCHID", out invalidMatchId) && invalidMatchId == 1)
				{
					Debug.LogError("CancelInvitePlayerToCurrentMatch INVALID_MATCHID");
					if (callback != null)
					{
						callback(false);
					}
				}
				else
				{
					Debug.Log("CancelInvitePlayerToCurrentMatch success!");
					if (callback != null)
					{
						callback(true);
					}
				}
			}
		});
	}

	/// <summary>
	/// Local invites from this host are removed before the request is sent, so they are gone even
	/// if the server rejects the accept; a NO_INVITE flag of 1 counts as failure.
	/// </summary>
	public void AcceptInviteToMatch(long hostUID, Action<bool> callback)
	{
		// hostUID is stored as a string on invites, so the long is compared through its ToString
		// form.
		this.gameInvites.RemoveAll((ServerGameInvite i) => i.hostUID == hostUID.ToString());
		base.UserData.Execute("private match client invite accept", delegate(Json json)
		{
			json.Name("hostUID").Value(hostUID.ToString());
		}, delegate(string error, Dictionary<string, ParseNode> recv, List<DataChange> changes)
		{
			if (!string.IsNullOrEmpty(error))
			{
				Debug.LogError("AcceptInviteToMatch error = " + error);
				if (callback != null)
				{
					callback(false);
				}
			}
			else
			{
				int noInvite = 0;
				if (recv.TryGetValue<int>("NO_INVITE", out noInvite) && noInvite == 1)
				{
					Debug.LogError("InvitePlayerToCurrentMatch NO_INVITE");
					if (callback != null)
					{
						callback(false);
					}
				}
				else
				{
					Debug.Log("AcceptInviteToMatch success!");
					if (callback != null)
					{
						callback(true);
					}
				}
			}
		});
	}

	/// <summary>
	/// Takes the host UID as a string and removes that host's local invites before the server
	/// replies. Any non-empty error string is the only failure case.
	/// </summary>
	public void DeclineInviteToMatch(string hostUID, Action<bool> callback)
	{
		this.gameInvites.RemoveAll((ServerGameInvite i) => i.hostUID == hostUID);
		base.UserData.Execute("private match client invite decline", delegate(Json json)
		{
			json.Name("hostUID").Value(hostUID);
		}, delegate(string error, Dictionary<string, ParseNode> recv, List<DataChange> changes)
		{
			if (!string.IsNullOrEmpty(error))
			{
				Debug.LogError("DeclineInviteToMatch error = " + error);
				if (callback != null)
				{
					callback(false);
				}
			}
			else
			{
				Debug.Log("DeclineInviteToMatch success!");
				if (callback != null)
				{
					callback(true);
				}
			}
		});
	}

	/// <summary>
	/// The payload is read as key/value node pairs, with an optional comma token before each key.
	/// For [key, value, comma, key, value], i=0 reads the key at 0 and the value at 1; the loop
	/// moves i to 2, the comma moves it to 3, then it reads the key at 3 and the value at 4.
	/// </summary>
	public void OnPushMessage(string id, List<ParseNode> payload)
	{
		ServerGameInvite serverGameInvite = new ServerGameInvite();
		for (int i = 0; i < payload.Count; i++)
		{
			if (payload[i].token == ParseToken.Comma)
			{
				i++;
			}
			// The post-increment moves i onto the value node; the loop's own increment then steps
			// past it. A key not listed below still has its value skipped.
			switch ((string)payload[i++].value)
			{
			case "type":
				serverGameInvite.type = (string)payload[i].value;
				break;
			case "matchId":
				serverGameInvite.matchId = (string)payload[i].value;
				break;
			case "hostUID":
				serverGameInvite.hostUID = (string)payload[i].value;
				break;
			case "hostName":
				serverGameInvite.hostName = (string)payload[i].value;
				break;
			case "inviteUID":
				serverGameInvite.inviteUID = (string)payload[i].value;
				break;
			case "playerIndex":
				// playerIndex goes through text parsing, while declined, timestamp and
				// photonRegion are cast directly to int or long.
				serverGameInvite.playerIndex = int.Parse(payload[i].value.ToString());
				break;
			case "declined":
				serverGameInvite.declined = ((int)payload[i].value == 1);
				break;
			case "timestamp":
				serverGameInvite.timestamp = (long)payload[i].value;
				break;
			case "photonRegion":
				serverGameInvite.photonRegion = (long)payload[i].value;
				break;
			}
		}
		this.pushedInvites.Add(serverGameInvite);
	}

	/// <summary>
	/// Despite the parameter name, the match is on hostUID. Returns the first invite from that host
	/// that is neither declined nor expired, or null.
	/// </summary>
	public ServerGameInvite GetInviteByUID(string uid)
	{
		foreach (ServerGameInvite invite in this.gameInvites)
		{
			if (!invite.declined)
			{
				if (invite.hostUID == uid)
				{
					if (!this.IsInviteExpired(invite))
					{
						return invite;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Counts invites with the same test as GetInviteByUID: not declined and not expired.
	/// </summary>
	public int GetActiveInviteCount()
	{
		int activeCount = 0;
		for (int i = 0; i < this.gameInvites.Count; i++)
		{
			if (!this.gameInvites[i].declined)
			{
				if (!this.IsInviteExpired(this.gameInvites[i]))
				{
					activeCount++;
				}
			}
		}
		return activeCount;
	}

	/// <summary>
	/// The timeout setting is read on every call. An invite is expired once it is older than the
	/// timeout minus 10 seconds: with a 60 s timeout, an invite 51 s old is expired and one 50 s
	/// old is not. A timeout of 0 gives a threshold of -10.
	/// </summary>
	private bool IsInviteExpired(ServerGameInvite invite)
	{
		long num = 0L;
		DataManager.SettingsModel.TryGetValue(SettingsIdentifier.PRIVATE_MATCH_INVITE_TIMEOUT, out num);
		float num2 = (float)(num - 10L);
		float num3 = TimeHelper.secondsSince(invite.timestamp);
		return num3 > num2;
	}
}
