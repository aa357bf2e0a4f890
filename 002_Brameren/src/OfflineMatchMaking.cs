/*
 * Produces a match locally, with no server. It picks a random map from the rules' filters, fills
 * every player slot the map allows with generated players, and answers the caller synchronously
 * through the shared callback slot. Slot 0 becomes the local player when a profile exists, and
 * every other slot becomes an AI player with a random class, rarity and gear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class OfflineMatchMaking : BaseMatchMaking
{
    private static OfflineMatchMaking instance;

    /// <summary>
    /// The instance is created on first access and reused afterwards.
    /// </summary>
    public static OfflineMatchMaking Instance {
        get {
            if (instance == null)
            {
                instance = new OfflineMatchMaking();
            }
            return instance;
        }
    }

    public OfflineMatchMaking() { }

	public override void StartMatchmake(GameStartParams data, Action<MultiplayerData> callback)
    {
		float callbackTimestamp;
		if (!TrySetCallback(callback, out callbackTimestamp))
		{
			callback?.Invoke(new MultiplayerData(MultiplayerResponseType.MatchmakingError));
			return;
		}

		// The integer overload of Random.Range excludes its upper bound, so the seed runs from 0
		// to 9999 and the map index stays inside the filter array.
		int randomNum = Random.Range(0, 10000);

	    int mapFilterIndex = Random.Range(0, data.MatchRules.mapFilters.Length);
	    MapIdentifier mapIdentifier = data.MatchRules.mapFilters[mapFilterIndex];
        MultiplayerCollectionData[] matchedPlayers = GetFakeMatchedPlayers(mapIdentifier);

	    for (int i = 0; i < matchedPlayers.Length; i++)
	    {
		    LocalValidatePlayerDataForMode(data.MatchRules, matchedPlayers[i]);
	    }

	    MultiplayerData mpData = new MultiplayerData(MultiplayerResponseType.Success, mapIdentifier, 
			matchedPlayers, randomNum, string.Empty);
		// The answer is sent before StartMatchmake returns, so the slot claimed above is already
		// free by then.
		DoCallback(mpData);
    }

	/// <summary>
	/// Answers any pending callback with Cancelled, then reports completion to cb with a null
	/// argument.
	/// </summary>
	public override void CancelMatchMake(Action<string> cb)
	{
		DoCallback(new MultiplayerData(MultiplayerResponseType.Cancelled));
		cb?.Invoke(null);
	}

	private static MultiplayerCollectionData CreateOfflineMatchedPlayer(int index)
	{
		ClassData[] classData = new ClassData[3];

		long uid;
		int lvl;

		bool wanted = false;
		bool AI = false;
		int killStreak = 0;
		string nickName;
		// Slot 0 with a profile uses a fixed Demolitionist loadout plus the profile's id, level
		// and wanted state. Slot 0 without a profile falls through to the AI branch with uid 0.
		if (index == 0 && PlayerProfile.Instance != null)
		{
			classData[0] = new ClassData
			{
				playerClass = PlayerClassIdentifier.Demolitionist,
				rarity = CardRarityIdentifier.Legendary,
				gears = new[]
				{
					GearIdentifier.Saw,
					GearIdentifier.QuickDrawGloves
				}
			};
			lvl = PlayerProfile.Instance.Level.value;
			uid = PlayerProfile.Instance.UID;
			wanted = MetaGame.Wanted.WantedStatus.value;
			killStreak = MetaGame.Wanted.WantedStreak.value;
			nickName = "Player";
		}
		else
		{
			AI = true;
			List<PlayerClassIdentifier> allClasses = DataManager.PlayerClassModel.GetClassList();
			// AI players get non-positive uids taken from their slot index.
			uid = -index;
			List<GearIdentifier> gears = DataManager.GearModel.GetGearsList();
			// Rarity is drawn from 1 up to, but not including, RarityCount.
			classData[0] = new ClassData
			{
				playerClass = allClasses[UnityEngine.Random.Range(0, allClasses.Count)],
				rarity = (CardRarityIdentifier)(short)UnityEngine.Random.Range(1, DataManager.CardRarityModel.RarityCount),
				gears = new []
				{
					gears[UnityEngine.Random.Range(0, gears.Count)]
				}
			};
			// Bot level falls below the player's own level. At level 1, or with no profile, the
			// range is empty and Random.Range returns 1.
			lvl = UnityEngine.Random.Range(1, PlayerProfile.Instance != null ? PlayerProfile.Instance.Level.value : 1);
			wanted = false;
			killStreak = 0;
			nickName = DataManager.SettingsModel.TryGetRandomBotName();
		}

		// The other two class slots are built with the ClassData constructor that takes the first
		// entry.
		classData[1] = new ClassData(classData[0]);
		classData[2] = new ClassData(classData[0]);

		MatchResolveData resolveData = new MatchResolveData();
		resolveData.wanted = wanted;
		resolveData.killStreak = (byte)killStreak;

		return new MultiplayerCollectionData()
		{
			matchMakingIndex = index,
			nickName = nickName,
			photonRegion = 0,
			selectedClasses = classData,
			uid = uid,
			aiControlled = AI,
			MatchResolveData = resolveData
		};
	}

	public static MultiplayerCollectionData[] GetFakeMatchedPlayers(MapIdentifier mapIdentifier)
	{
		// The map's player count sets the array size, and each index becomes that player's
		// matchMakingIndex.
		int playerCount = DataManager.MapModel.GetPlayerCountForMap(mapIdentifier);
		MultiplayerCollectionData[] matchedPlayers = new MultiplayerCollectionData[playerCount];
		for(int i = 0; i < matchedPlayers.Length; ++i)
		{
			matchedPlayers[i] = CreateOfflineMatchedPlayer(i);
		}

		return matchedPlayers;
	}
}
