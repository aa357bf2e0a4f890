/*
 * Builds tutorial matches locally, with no server. StartMatchmake reads the current tutorial
 * step's map data, forces that step's match rules and builds one player entry per listed name and
 * class. It checks each entry against those rules and sends a success result with a random seed
 * and a unique room name through DoCallback. Player 0 takes the local profile and meta-game state,
 * and the other players are AI. CancelMatchMake sends a Cancelled result through the same
 * DoCallback path.
 */
using System;
using System.Collections.Generic;

public class TutorialMatchMaking : BaseMatchMaking
{
	/// <summary>
	/// Created on the first read of Instance and reused after that.
	/// </summary>
	private static TutorialMatchMaking instance;

	public static TutorialMatchMaking Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new TutorialMatchMaking();
			}
			return instance;
		}
	}

	public override void StartMatchmake(GameStartParams data, Action<MultiplayerData> callback)
	{
		// When the tutorial step has no map data, the method returns without calling the callback,
		// so the caller gets no response.
		if (!Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_CreateMapData(out var createData))
		{
			return;
		}
		data.TutorialForceMatchRules(createData.matchRulesIdentifier);
		float cbTimeout;
		// When TrySetCallback fails, the error goes straight to the callback argument.
		if (!TrySetCallback(callback, out cbTimeout))
		{
			callback?.Invoke(new MultiplayerData(MultiplayerResponseType.MatchmakingError));
		}
		else
		{
			// The int overload's upper bound is exclusive, so the seed falls in 0 to 9999.
			int randomSeed = UnityEngine.Random.Range(0, 10000);
			MultiplayerCollectionData[] tutorialMatchedPlayers = GetTutorialMatchedPlayers(createData);
			for (int index = 0; index < tutorialMatchedPlayers.Length; index++)
			{
				BaseMatchMaking.LocalValidatePlayerDataForMode(data.MatchRules, tutorialMatchedPlayers[index]);
			}
			// A new Guid gives each tutorial room its own name.
			string roomName = "tutorial-" + Guid.NewGuid().ToString();
			MultiplayerData matchData = new MultiplayerData(MultiplayerResponseType.Success, createData.mapIdentifier, tutorialMatchedPlayers, randomSeed, roomName, false);
			DoCallback(matchData);
		}
	}

	public override void CancelMatchMake(Action<string> cb)
	{
		DoCallback(new MultiplayerData(MultiplayerResponseType.Cancelled));
		// cb is called only after the Cancelled result has been sent.
		cb?.Invoke(null);
	}

	private static MultiplayerCollectionData CreateTutorialMatchedPlayer(int index, string name, PlayerClassIdentifier classIdentifier)
	{
		long uid;
		ClassData classData = new ClassData();
		// All three slots hold the same ClassData object, so setting classData's fields sets every slot.
		ClassData[] selectedClasses = new ClassData[3] { classData, classData, classData };
		int level;
		bool wanted = false;
		int killstreak = 0;
		int bounty = 0;
		bool aiControlled = false;
		string cleanNickname;
		// When no profile is loaded, player 0 also takes the AI branch and gets uid 0.
		if (index == 0 && SingleSceneSingleton<PlayerProfile>.Instance != null)
		{
			classData.playerClass = classIdentifier;
			classData.rarity = MetaGame.CharacterCards.GetCurrentRarity(classIdentifier);
			classData.gears = MetaGame.CharacterCards.GetCardData(classIdentifier).gearSelection;
			level = SingleSceneSingleton<PlayerProfile>.Instance.Level.value;
			uid = SingleSceneSingleton<PlayerProfile>.Instance.UID;
			wanted = MetaGame.Wanted.WantedStatus.value;
			killstreak = MetaGame.Wanted.WantedStreak.value;
			bounty = MetaGame.Wanted.WantedBounty.value;
			cleanNickname = name;
		}
		else
		{
			aiControlled = true;
			// Negative uids keep AI players apart from one another, for example index 2 gets -2.
			uid = -index;
			classData.playerClass = classIdentifier;
			classData.rarity = CardRarityIdentifier.Common;
			List<GearIdentifier> gearsList = DataManager.GearModel.GetGearsList();
			classData.gears = new GearIdentifier[1] { gearsList[UnityEngine.Random.Range(0, gearsList.Count)] };
			// The upper bound is exclusive, so a profile level of 5 gives an AI level from 1 to 4.
			level = UnityEngine.Random.Range(1, SingleSceneSingleton<PlayerProfile>.Instance != null ? SingleSceneSingleton<PlayerProfile>.Instance.Level.value : 1);
			wanted = false;
			killstreak = 0;
			bounty = 0;
			cleanNickname = name;
		}
		return new MultiplayerCollectionData
		{
			uid = uid,
			aiControlled = aiControlled,
			photonRegion = 0L,
			nickName = cleanNickname,
			selectedClasses = selectedClasses,
			MatchResolveData = new MatchResolveData
			{
				wanted = wanted,
				killStreak = (byte)killstreak,
				wantedBounty = bounty
			}
		};
	}

	public static MultiplayerCollectionData[] GetTutorialMatchedPlayers(CreateMapData createMapData)
	{
		// createMapData.classes must have at least as many entries as players, or the loop throws
		// IndexOutOfRangeException.
		MultiplayerCollectionData[] matchedPlayers = new MultiplayerCollectionData[createMapData.players.Length];
		for (int i = 0; i < matchedPlayers.Length; i++)
		{
			matchedPlayers[i] = CreateTutorialMatchedPlayer(i, createMapData.players[i], createMapData.classes[i]);
		}
		return matchedPlayers;
	}
}
