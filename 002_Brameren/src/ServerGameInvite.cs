/*
 * Serializable invite record, filled by JsonUtility from profile JSON and field by field from push
 * payloads.
 */
using System;

[Serializable]
public class ServerGameInvite
{
	public string type;

	public string matchId;

	public string hostUID;

	public string hostName;

	public string inviteUID;

	public int playerIndex;

	public bool declined;

	public long timestamp;

	public long photonRegion;
}
