using System.Collections.Generic;
using System.Linq;
using Brameren;
using UnityEngine;
using Xunit;

/// <summary>
/// A match started from the menu as the program joins it: GameStarter with the Managers scene's
/// objects, over the backend client with the offline server (OfflineStubContext and its matchmaker
/// under "") and the in-process Photon relay, on the engine's frame loop.
/// </summary>
public class MatchStartTests
{
	/// <summary>The offline server's account of the session.</summary>
	static OfflineStubContext account;

	/// <summary>
	/// A fresh device signed in as user 1 and the Managers scene as it holds them: the data sheets,
	/// the offline server (the account under "1", the matchmaker under ""), the Foxglove object, and
	/// the match and Photon managers; stepped until the profile is ready.
	/// </summary>
	static PlayerProfile StartSession()
	{
		TestSession.NewDevice();
		Keychain.Set("uid", "1");
		GameObject managers = new GameObject("Managers");
		managers.SetActive(false);
		managers.AddComponent<RuntimeModelDataManager>();
		managers.AddComponent<GameStarter>();
		managers.AddComponent<NetworkConnectionManager>();
		managers.AddComponent<MultiplayerPlayerManager>();
		managers.AddComponent<NetworkPlayersManager>();
		managers.AddComponent<NetworkPrivateLobbyManager>();
		managers.AddComponent<PrivateGameStarter>();
		managers.AddComponent<NetworkAllSyncCallHandler>();
		managers.AddComponent<NetworkAllSyncCallBytesHandler>();
		managers.AddComponent<NetworkReconnectSyncCallBytesHandler>();
		managers.AddComponent<NetworkSendDataToOthersHandler>();
		managers.SetActive(true);

		StubConnection connection = new StubConnection();
		account = new OfflineStubContext();
		connection.RegisterContext("1", account);
		connection.RegisterContext("", new OfflineMatchmakerContext(account));
		Dataset dataset = TestSession.Foxglove(connection, true);
		FoxgloveLoader.Dataset = dataset;
		return TestSession.ProfileReady(dataset);
	}

	static long Ante(TownTiersIdentifier tier)
	{
		return DataManager.MatchAnteModel.GetMatchAnte(DataManager.TownTiersModel.GetMatchAnteForId(tier));
	}

	/// <summary>As MenuGUIManager.SwitchToGame: no region chosen yet, so the best one is found first, then the match starts.</summary>
	static MultiplayerResponseType? SwitchToGame(GameStartParams startParams)
	{
		MultiplayerResponseType? result = null;
		NetworkPingPhotonRegions.GetBestPhotonRegion(code =>
		{
			startParams.SetPhotonRegion(code);
			GameStarter.TryStartGame(startParams, r => result = r);
		});
		Assert.True(EngineLoop.StepUntil(() => result.HasValue, 3000));
		return result;
	}

	[Fact]
	public void ARankedStartMatchesThePlayerWithBotsJoinsTheRelayRoomAndPaysTheAnte()
	{
		PlayerProfile profile = StartSession();
		TownTiersIdentifier tier = profile.TownTierSelected.value;
		long gold = profile.Gold.value;

		GameStartParams startParams = new GameStartParams(tier);
		Assert.Equal(MultiplayerResponseType.Success, SwitchToGame(startParams));

		GameModeData mode = GameController.Instance.GameModeData;
		Assert.True(mode.isOnline);
		Assert.Equal(tier, mode.townTierId);
		Assert.Contains(mode.map, startParams.MatchRules.mapFilters);
		MultiplayerCollectionData[] players = MultiplayerPlayerManager.Instance.PlayersData;
		Assert.Equal(DataManager.MapModel.GetPlayerCountForMap(mode.map), players.Length);
		Assert.Equal(1, players[0].uid);
		Assert.False(players[0].aiControlled);
		Assert.Equal(profile.Nick.value, players[0].nickName);
		Assert.Equal(MetaGame.CharacterCards.TeamSelected[0], players[0].selectedClasses[0].playerClass);
		Assert.All(players, p => Assert.NotEmpty(p.selectedClasses));
		// everyone in the match goes by a name of their own
		Assert.Equal(players.Length, new System.Collections.Generic.HashSet<string>(System.Array.ConvertAll(players, p => p.nickName)).Count);
		for (int i = 1; i < players.Length; i++)
		{
			Assert.True(players[i].aiControlled);
			Assert.True(players[i].uid < 1);
		}

		// the room holds the local player alone, synced to its entry; the bots are no Photon players
		Assert.Equal(MultiplayerPlayerManager.Instance.PhotonRoom, PhotonNetwork.room.Name);
		PhotonPlayer local = Assert.Single(PhotonNetwork.playerList);
		Assert.Equal(local.ID, players[0].photonId);
		Assert.True(EngineLoop.StepUntil(() => profile.Gold.value == gold - Ante(tier), 100));
	}

	[Fact]
	public void AWeeklyEventStartPaysTheMultipliersAnteAndItsResolveGivesTheEventFameInsteadOfXP()
	{
		PlayerProfile profile = StartSession();
		GameEventFNModel events = MetaGame.GameEvents;
		Assert.True(EngineLoop.StepUntil(() => events.ActiveWeeklyEventData != null, 300));
		GameEventIdentifier ev = (GameEventIdentifier)(short)events.ActiveWeeklyEventData.id;
		int rankRequired;
		DataManager.SettingsModel.TryGetValue(SettingsIdentifier.RANK_REQUIREMENT_WEEKLY_EVENT, out rankRequired);
		account.Set("profile", "level", rankRequired, false);
		long gold = profile.Gold.value;
		int xp = profile.XP.value;

		// as EventPlayGameModeView.TryStartGame with the second multiplier, then MenuGUIManager.SwitchToGame
		GameStartParams startParams = new GameStartParams(ev, 1);
		Assert.Equal(MultiplayerResponseType.Success, SwitchToGame(startParams));
		GameModeData mode = GameController.Instance.GameModeData;
		Assert.Equal(ev, mode.gameEventId);
		Assert.Contains(mode.map, DataManager.MatchRulesModel.CreateMatchRulesFromId(DataManager.GameEventModel.GetMatchRules(ev)).mapFilters);
		Assert.Equal(DataManager.GameEventModel.GetCostAntes(ev)[1], mode.goldMatchAnte);
		Assert.True(EngineLoop.StepUntil(() => profile.Gold.value == gold - DataManager.MatchAnteModel.GetMatchAnte(mode.goldMatchAnte), 100));

		// won, as ResolvePhase resolves it: the event's fame is what the results reckon
		MultiplayerCollectionData player = MultiplayerPlayerManager.Instance.PlayersData[0];
		int[] positions = { 1, 2, 3, 4 };
		int fame = MetaGame.MatchEarnings.CalculateMatchRewards(mode, positions, 1, player).totalFame;
		bool? resolved = null;
		SingleSceneSingleton<MetaGame>.Instance.ResolveMatch(mode, positions, 1, mode.matchRules.goal, player, (ok, rows) => resolved = ok);
		Assert.True(EngineLoop.StepUntil(() => resolved.HasValue, 300));
		Assert.True(fame > 0);
		Assert.Equal(fame, events.GetCurrentFameFromEvent(ev));
		Assert.Equal(xp, profile.XP.value);
	}

	[Fact]
	public void AnOfflineStartMatchesWithBotsAtHomeAndNeverTouchesPhoton()
	{
		PlayerProfile profile = StartSession();
		TownTiersIdentifier tier = profile.TownTierSelected.value;
		long gold = profile.Gold.value;

		MultiplayerResponseType? result = null;
		GameStarter.TryStartGame(new GameStartParams(tier, false), r => result = r);
		Assert.True(EngineLoop.StepUntil(() => result.HasValue, 300));
		Assert.Equal(MultiplayerResponseType.Success, result);

		Assert.False(GameController.Instance.GameModeData.isOnline);
		MultiplayerCollectionData[] players = MultiplayerPlayerManager.Instance.PlayersData;
		Assert.Equal(DataManager.MapModel.GetPlayerCountForMap(GameController.Instance.GameModeData.map), players.Length);
		Assert.Equal(1, players[0].uid);
		Assert.Equal(ClientState.PeerCreated, PhotonNetwork.connectionStateDetailed);
		Assert.True(EngineLoop.StepUntil(() => profile.Gold.value == gold - Ante(tier), 100));

		// an offline bot's name is drawn from the whole of the sheet's list, its last name too
		string list;
		Assert.True(DataManager.SettingsModel.TryGetValue(SettingsIdentifier.BotFirstNames, out list));
		string[] names = list.Split(',').Select(n => n.Trim()).ToArray();
		HashSet<string> drawn = new HashSet<string>(Enumerable.Range(0, 200).Select(i => DataManager.SettingsModel.TryGetRandomBotName()));
		Assert.Equal(names.OrderBy(n => n), drawn.OrderBy(n => n));
	}
}
