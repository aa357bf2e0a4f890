/*
 * Runs matchmaking against the server. A matchmake message carries the region, a random value and
 * any town tier or game event, and the reply is parsed from a generic node tree into
 * MultiplayerData for the shared callback. Nodes arrive as flat lists in which keys and values
 * alternate and comma tokens separate pairs or elements, so each reader skips a comma, reads a key
 * and then reads its value. Replies to a cancelled or superseded request are dropped by comparing
 * the stored timestamp. Cancelling sends a message and answers the pending callback at once,
 * without waiting for the server.
 */
using System;
using System.Collections.Generic;
using Brameren;
using ParseExtensions;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class OnlineMatchMaking : BaseMatchMaking
{
    /// <summary>
    /// Holds one player's "data" object until it is copied into MultiplayerCollectionData.
    /// </summary>
    private class MatchMakingDataResponse
    {
        public int matchMakingIndex;
        public List<MatchMakingClassDataResponse> classData;
        public int userRank;
        public bool wantedStatus;
        public int wantedStreak;
        public int wantedBounty;
        public string nickName;
        public bool isAI;
        public MatchAnteIdentifier matchAnteIdentifier;
    }

    private class MatchMakingClassDataResponse
    {
        public PlayerClassIdentifier playerClass;
        public CardRarityIdentifier rarity;
        public GearIdentifier[] gears;
    }

    private static OnlineMatchMaking instance;
    public static OnlineMatchMaking Instance {
        get {
            if (instance == null)
            {
                instance = new OnlineMatchMaking();
            }
            return instance;
        }
    }

    public OnlineMatchMaking() { }

    public override void StartMatchmake(GameStartParams data, Action<MultiplayerData> callback)
    {
	    float callbackTimestamp;
	    if (!TrySetCallback(callback, out callbackTimestamp))
	    {
		    callback?.Invoke(new MultiplayerData(MultiplayerResponseType.MatchmakingError));
		    return;
	    }
        // The search depth starts at 0, and ExecuteMatchmake only logs it.
        ExecuteMatchmake(data, callbackTimestamp, 0);
    }

    private void ExecuteMatchmake(GameStartParams data, float localTimeOfCallback, int searchParamDepth)
    {
        Debug.Log("ExecuteMatchmake, search depth = " + searchParamDepth);

		// This value, from 0 to 9999, is sent as "randomness"; the match seed comes back from the
		// server as randomSeed.
		int randomNum = UnityEngine.Random.Range(0, 10000);
		int playerRank = 0;

		// This timeout goes to the messenger, and cancelling uses the same value.
		int timeout = 30000;
		Json json = new Json()
			.BeginObject()
				.Name("ver").Value("29290")
				.Name("cyretec").Value(System.Diagnostics.Process.GetCurrentProcess().Id)
				.Name("randomness").Value(randomNum)
				.Name("reg").Value(data.PhotonRegion)
				.Name("rank").Value(playerRank);

		// The tier and event fields are written only when they are set, so the server sees
		// whichever one the start parameters name.
		if (data.TownTiersIdentifier != TownTiersIdentifier.None)
		{
			json.Name("townTierId").Value((short)data.TownTiersIdentifier);
		}

        if (data.GameEventIdentifier != GameEventIdentifier.None)
        {
            json.Name("gameEventId").Value((short)data.GameEventIdentifier);
            json.Name("gameEventMultiplierIndex").Value(data.GameEventMultiplierIndex);
        }

		json.EndObject();

	    SingleSceneSingleton<MetaGame>.Instance.Messenger.Send("matchmake", json, timeout,
		    (error, payload) =>
		    {
			    // This is the same stale-reply check as in the base class: the reply is ignored
			    // once the slot is empty or a newer request owns it.
			    if (activeMatchmakeCallback == null || startMatchMakeTimestamp != localTimeOfCallback)
			    {
				    // callback canceled or replaced
				    return;
			    }

			    if (error != null)
			    {
				    DoCallback(new MultiplayerData(MultiplayerResponseType.MatchmakingError));
				    return;
			    }

			    string status = null, photonRoom = null;
				MapIdentifier mapIdentifier = MapIdentifier.None;
				int randomSeed = 0;
				MultiplayerCollectionData[] matchedPlayers = null;

			    // The second payload entry holds the node list of the response object.
			    var objectDatam = (List<ParseNode>) payload[1].value;
			    // Trace for key, value, comma, key, value: at i=0 the key is read and i moves to 1
			    // for its value. The loop step then reaches the comma at 2, which is skipped to
			    // reach the key at 3.
			    for (var i = 0; i < objectDatam.Count; i++)
			    {
				    if (objectDatam[i].token == ParseToken.Comma)
				    {
					    ++i;
				    }

				    switch ((string) objectDatam[i++].value)
				    {
					    case "errCode":
						    status = (string)objectDatam[i].value;
						    // These two codes show a popup and return. The Cancelled answer is
						    // sent only when the popup's button is pressed, so the slot stays held
						    // until then.
						    if (status == "EVENT_INACTIVE")
						    {
							    TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_event_start_ended_title",
							    "popup_event_start_ended_message", () =>
							    {
									DoCallback(new MultiplayerData(MultiplayerResponseType.Cancelled));
							    });
							    return;
						    }
						    if (status == "NOT_UNLOCKED")
						    {
							    TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_event_start_rankreq_title",
							    "popup_event_start_rankreq_message", () =>
							    {
									DoCallback(new MultiplayerData(MultiplayerResponseType.Cancelled));
							    });
							    return;
						    }
						    // Any code other than OK ends the request at once with
						    // MatchmakingError.
						    if (status != "OK")
						    {
							    DoCallback(new MultiplayerData(MultiplayerResponseType.MatchmakingError));
							    return;
						    }
						    break;
					    case "res":
						    {
								var resData = (List<ParseNode>) objectDatam[i].value;
								matchedPlayers = GetPlayersFromRes(resData);
						    }
						    break;
					    case "randomSeed":
						    int.TryParse((string) objectDatam[i].value, out randomSeed);
						    break;
					    case "photonRoom":
						    photonRoom = (string) objectDatam[i].value;
						    break;
						case "mapIdentifier":
							int mapIdentifierValue;
							int.TryParse((string) objectDatam[i].value, out mapIdentifierValue);
							mapIdentifier = (MapIdentifier)mapIdentifierValue;
						break;
				    }
			    }

				MultiplayerResponseType responseType;
				// If no errCode key arrived, status is still null and the switch takes the
				// default, Unknown.
				switch (status)
				{
					case "OK":
						responseType = MultiplayerResponseType.Success;
						break;
					case "CANCELLED":
						responseType = MultiplayerResponseType.Cancelled;
						break;
					case "USER_ERROR":
						responseType = MultiplayerResponseType.MatchMakingRequestError;
						break;
					default:
						responseType = MultiplayerResponseType.Unknown;
						break;
				}

				const int minimumPlayersNecessary = 2;
			    // A successful reply that lists fewer than two players is reported as not enough
			    // players.
			    if (responseType == MultiplayerResponseType.Success && matchedPlayers.Length < minimumPlayersNecessary)
			    {
				    responseType = MultiplayerResponseType.MatchmakingErrorNotEnoughPlayers;
			    }

			    MultiplayerData mpData = new MultiplayerData(responseType, mapIdentifier, matchedPlayers,
				    randomSeed, photonRoom);
			    DoCallback(mpData);
		    });
	}

	private MultiplayerCollectionData[] GetPlayersFromRes(List<ParseNode> res)
	{
		// A list of n players has n - 1 commas between them, 2n - 1 nodes in all, so count minus
		// count/2 recovers n; for example, 5 nodes give 5 - 2 = 3.
		int playerCount = res.Count - (res.Count / 2);
		MultiplayerCollectionData[] matchedPlayers = new MultiplayerCollectionData[playerCount];
		int i = 0;
		int j = 0;
		while (i < res.Count)
		{
			if (res[i].token == ParseToken.Comma)
			{
				++i;
			}

			MultiplayerCollectionData player = ReadPlayer((List<ParseNode>) res[i].value);
			matchedPlayers[j] = player;

			++i;
			++j;
		}

		return matchedPlayers;
	}

	/// <summary>
	/// Each Brace node opens a new class entry and finishes the previous one, and the entry's
	/// fields come from that node's key/value list. The last open entry is added after the loop.
	/// </summary>
	private List<MatchMakingClassDataResponse> ReadPlayer_ClassData(List<ParseNode> data)
    {
        List<MatchMakingClassDataResponse> classDataList = new List<MatchMakingClassDataResponse>();
        MatchMakingClassDataResponse currentClassData = null;

        for (int i = 0; i < data.Count; i++)
        {
            if (data[i].token == ParseToken.Comma)
            {
                i++;
            }

            if (data[i].token == ParseToken.Brace)
            {
                if (currentClassData != null)
                {
                    classDataList.Add(currentClassData);
                }
                currentClassData = new MatchMakingClassDataResponse();
            }

            var subData = (List<ParseNode>)data[i].value;
            for (int j = 0; j < subData.Count; j++)
            {
                if (subData[j].token == ParseToken.Comma)
                {
                    j++;
                }

                switch ((string)subData[j++].value)
                {
                    case "playerClass":
                        if (int.TryParse(subData[j].value.ToString(), out int playerClassInt))
                        {
                            currentClassData.playerClass = (PlayerClassIdentifier)playerClassInt;
                        }
                        break;
                    case "rarity":
	                    if (int.TryParse(subData[j].value.ToString(), out int rarityClassInt))
	                    {
		                    currentClassData.rarity = (CardRarityIdentifier)rarityClassInt;
	                    }
                        break;
                    case "gears":
                    {
                        var gears = (List<ParseNode>) subData[j].value;
                        List<int> gearList = new List<int>(gears.Count);
                        for (int k = 0; k < gears.Count; k++)
                        {
                            // Comma tokens inside the gear list are skipped and values that don't
                            // parse as integers are dropped, so the array can be shorter than the
                            // node list.
                            if (gears[k].token == ParseToken.Comma) { continue; }

                            if (int.TryParse(gears[k].value.ToString(), out int gearInt))
                            {
                                gearList.Add(gearInt);
                            }
                        }

                        currentClassData.gears = new GearIdentifier[gearList.Count];
                        for (int k = 0; k < gearList.Count; k++)
                        {
                            currentClassData.gears[k] = (GearIdentifier) gearList[k];
                        }
                        break;
                    }
                }
            }
        }

        if (currentClassData != null)
        {
            classDataList.Add(currentClassData);
        }

        return classDataList;
    }

    private MatchMakingDataResponse ReadPlayer_Data(List<ParseNode> data)
    {
		var mm = new MatchMakingDataResponse();
		for (int i = 0; i < data.Count; i++)
		{
			if (data[i].token == ParseToken.Comma)
			{
				i++;
			}

			// Keys that aren't recognised are skipped together with their values.
			switch ((string)data[i++].value)
			{
				case "idx":
					if (int.TryParse(data[i].value.ToString(), out int idx))
					{
						mm.matchMakingIndex = idx;
					}
					break;
				case "selectedClassesData":
					mm.classData = ReadPlayer_ClassData((List<ParseNode>)data[i].value);
					break;
				case "userRank":
					if (int.TryParse(data[i].value.ToString(), out int userRank))
					{
						mm.userRank = userRank;
					}
					break;
				case "wantedStatus":
					// Booleans are compared against "true" without regard to case, and anything
					// else reads as false.
					mm.wantedStatus = data[i].value.ToString().ToLowerInvariant() == "true";
					break;
				case "wantedStreak":
					var wantedStreak = data[i].value.ToString();
					wantedStreak.TryParseInt(out mm.wantedStreak);
					break;
				case "nickName":
					mm.nickName = (string)data[i].value;
					break;
				case "isAI":
					mm.isAI = data[i].value.ToString().ToLowerInvariant() == "true";
					break;
				case "wantedBounty":
					 // The bounty case reuses the local declared in the streak case, because all
					 // switch sections share one scope.
					 wantedStreak = data[i].value.ToString();
					wantedStreak.TryParseInt(out mm.wantedBounty);
					break;
				case "matchAnteIndex":
					// Unlike the other fields, this one uses int.Parse, which throws on a value
					// that isn't an integer.
					MatchAnteIdentifier matchAnteIdentifier = (MatchAnteIdentifier) int.Parse(data[i].value.ToString());
					mm.matchAnteIdentifier = matchAnteIdentifier;
					break;
			}
		}

		return mm;
    }

	private MultiplayerCollectionData ReadPlayer(List<ParseNode> data)
	{
		MultiplayerCollectionData mpData = new MultiplayerCollectionData();

		for (int i = 0; i < data.Count; i++)
		{
			if (data[i].token == ParseToken.Comma)
			{
				i++;
			}

			var strValue = (string)data[i++].value;
			switch (strValue)
			{
				case "data":
					var matchmakerData = ReadPlayer_Data((List<ParseNode>) data[i].value);

					// The intermediate record is copied field by field. The class list becomes new
					// ClassData objects that share the parsed gear arrays.
					mpData.matchMakingIndex = matchmakerData.matchMakingIndex;
					mpData.MatchResolveData.wanted = matchmakerData.wantedStatus;
					mpData.MatchResolveData.killStreak = (byte)matchmakerData.wantedStreak;
					mpData.MatchResolveData.wantedBounty = matchmakerData.wantedBounty;
					mpData.nickName = matchmakerData.nickName;
					mpData.aiControlled = matchmakerData.isAI;
					mpData.matchAnte = matchmakerData.matchAnteIdentifier;
					mpData.selectedClasses = new ClassData[matchmakerData.classData.Count];

					for (int j = 0; j < mpData.selectedClasses.Length; j++)
					{
						mpData.selectedClasses[j] = new ClassData
						{
							playerClass = matchmakerData.classData[j].playerClass,
							rarity = matchmakerData.classData[j].rarity,
							gears = matchmakerData.classData[j].gears
						};
					}

					break;
				case "uid":
					// The uid arrives as a string and is parsed with long.Parse, which throws on
					// non-numeric text.
					mpData.uid = long.Parse((string)data[i].value);
					break;
				case "reg":
					mpData.photonRegion = (long)data[i].value;
					break;
			}
		}

		return mpData;
	}

	public override void CancelMatchMake(Action<string> cb)
	{
		Json json = new Json()
		.BeginObject()
		.Name("ver").Value("29290")
		.Name("cyretec").Value(System.Diagnostics.Process.GetCurrentProcess().Id)
		.EndObject();
		int timeout = 30000;
		// The server's reply is ignored and the pending callback is answered with Cancelled right
		// away. The empty slot then makes any late matchmake reply fail the stale check.
		SingleSceneSingleton<MetaGame>.Instance.Messenger.Send("cancel matchmake", json, timeout,
			(error, payload) =>
			{

			});

		DoCallback(new MultiplayerData(MultiplayerResponseType.Cancelled));
	}
}
