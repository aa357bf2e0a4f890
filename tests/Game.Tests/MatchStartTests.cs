using System;
using System.IO;
using System.Reflection;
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
	static void SetField(object target, string name, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null)
			{
				f.SetValue(target, value);
				return;
			}
		}
		throw new MissingFieldException(target.GetType().Name, name);
	}

	/// <summary>
	/// A fresh device signed in as user 1 and the Managers scene as it holds them: the data sheets,
	/// the offline server (the account under "1", the matchmaker under ""), the Foxglove object, and
	/// the match and Photon managers; stepped until the profile is ready.
	/// </summary>
	static PlayerProfile StartSession()
	{
		EngineLoop.Reset();
		EngineLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "matchstart-tests", Guid.NewGuid().ToString("N"));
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
		OfflineStubContext account = new OfflineStubContext();
		connection.RegisterContext("1", account);
		connection.RegisterContext("", new OfflineMatchmakerContext(account));
		GameObject go = new GameObject("Foxglove");
		go.SetActive(false);
		ServerMessenger messenger = go.AddComponent<ServerMessenger>();
		messenger.SetConnection(connection);
		Dataset dataset = go.AddComponent<Dataset>();
		dataset.model = "user";
		dataset.messenger = messenger;
		MetaGame meta = go.AddComponent<MetaGame>();
		meta.Messenger = messenger;
		meta.UserData = dataset;
		PlayerProfile profile = go.AddComponent<PlayerProfile>();
		SetField(profile, "UserData", dataset);
		go.SetActive(true);
		FoxgloveLoader.Dataset = dataset;
		Assert.True(EngineLoop.StepUntil(() => profile.IsReady, 600));
		return profile;
	}

	static long Ante(TownTiersIdentifier tier)
	{
		return DataManager.MatchAnteModel.GetMatchAnte(DataManager.TownTiersModel.GetMatchAnteForId(tier));
	}

	[Fact]
	public void ARankedStartMatchesThePlayerWithBotsJoinsTheRelayRoomAndPaysTheAnte()
	{
		PlayerProfile profile = StartSession();
		TownTiersIdentifier tier = profile.TownTierSelected.value;
		long gold = profile.Gold.value;

		// as MenuGUIManager.SwitchToGame: no region chosen yet, so the best one is found first
		GameStartParams startParams = new GameStartParams(tier);
		MultiplayerResponseType? result = null;
		NetworkPingPhotonRegions.GetBestPhotonRegion(code =>
		{
			startParams.SetPhotonRegion(code);
			GameStarter.TryStartGame(startParams, r => result = r);
		});
		Assert.True(EngineLoop.StepUntil(() => result.HasValue, 3000));
		Assert.Equal(MultiplayerResponseType.Success, result);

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
	}
}
