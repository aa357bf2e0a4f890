/*
 * Serializable record pairing a player uid with an emote index.
 */
using System;

[Serializable]
public class EmoteNetworkData
{
	public long uid;
	public int emoteIndex;
}
