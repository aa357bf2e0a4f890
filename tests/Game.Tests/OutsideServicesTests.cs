using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's code against the outside services' stand-ins: the match connection and its events on
/// the in-process relay, and the store.
/// </summary>
public class OutsideServicesTests
{
	/// <summary>The player's profile, as the menu scene holds it once signed in.</summary>
	static void SignIn(long uid)
	{
		new GameObject("PlayerProfile").AddComponent<PlayerProfile>().UID = uid;
	}

	/// <summary>Asks the game's connection for a match room and steps frames until it answers.</summary>
	static NetworkConnectionErrorTypes? SetupMatch(string room, bool allowCreateRoom)
	{
		bool joined = false;
		NetworkConnectionErrorTypes? failed = null;
		NetworkConnectionManager.SetupMatch(room, 2, () => joined = true, error => failed = error, -1, allowCreateRoom);
		Assert.True(EngineLoop.StepUntil(() => joined || failed != null, 20));
		return failed;
	}

	[Fact]
	public void MatchSetupJoinsARoomOnTheRelayWithThePlayersUid()
	{
		EngineLoop.Reset();
		SignIn(4242);
		new GameObject("NetworkConnectionManager").AddComponent<NetworkConnectionManager>();

		Assert.Null(SetupMatch("match-7", true));

		Assert.True(NetworkConnectionManager.IsConnectedAndReady);
		Assert.Equal("match-7", PhotonNetwork.room.Name);
		Assert.Equal(2, PhotonNetwork.room.MaxPlayers);
		PhotonPlayer local = Assert.Single(PhotonNetwork.playerList);
		Assert.Equal("4242", local.UserId);
		Assert.Same(local, PhotonNetwork.masterClient);
	}

	[Fact]
	public void JoiningARoomThatIsGoneReportsNoRoom()
	{
		EngineLoop.Reset();
		SignIn(4242);
		new GameObject("NetworkConnectionManager").AddComponent<NetworkConnectionManager>();

		// A reconnect joins by name only; the relay answers with the room-does-not-exist code.
		Assert.Equal(NetworkConnectionErrorTypes.PhotonNoRoom, SetupMatch("match-gone", false));
		Assert.Null(PhotonNetwork.room);
	}

	[Fact]
	public void RoomEventsReachTheSyncHandlersReceiverButNotTheirSender()
	{
		EngineLoop.Reset();
		SignIn(4242);
		new GameObject("NetworkConnectionManager").AddComponent<NetworkConnectionManager>();
		new GameObject("NetworkSendDataToOthersHandler").AddComponent<NetworkSendDataToOthersHandler>();
		Assert.Null(SetupMatch("match-8", true));
		Singleton<GameController>.Instance.CacheGameModeData(new GameModeData { isOnline = true });

		string received = null;
		NetworkSendDataToOthersHandler.AddCallback(Opencoding.NetworkEventSystem.NetworkSendDataTypes.Basic, data => received = data);

		// The game's own send goes to the others in the room only, so it never comes back.
		Assert.True(NetworkConnectionManager.IsConnectedAndReady && GameController.Instance.GameModeData.isOnline);
		NetworkSendDataToOthersHandler.SendDataToOtherPlayers(Opencoding.NetworkEventSystem.NetworkSendDataTypes.Basic, "from me");
		EngineLoop.Step();
		EngineLoop.Step();
		Assert.Null(received);

		// An event raised in the room for everyone reaches the handler, which decodes it for its listener.
		PhotonNetwork.RaiseEvent(3, new object[] { Opencoding.NetworkEventSystem.NetworkSendDataTypes.Basic, "to all" }, true, new RaiseEventOptions { Receivers = ReceiverGroup.All });
		Assert.True(EngineLoop.StepUntil(() => received != null, 5));
		Assert.Equal("to all", received);
	}

	[Fact]
	public void StorePurchaseEndsUnpaid()
	{
		EngineLoop.Reset();
		DataManager.Create();
		DataManager.Instance.QueueUpdate(new DataSheetRecordUpdate(0, "{\"identifier\":\"Stars1\",\"index\":0,\"title\":\"Stars\",\"rewardcategory\":\"STARS\",\"rewardvalue\":\"100\",\"googleplaystoreid\":\"stars_1\",\"fallbackprice\":4.99,\"active\":\"TRUE\"}", DataSheetType.Town));
		GameObject store = new GameObject("Store");
		store.AddComponent<Brameren.IAP>();
		ObverenIAP iap = store.AddComponent<ObverenIAP>();
		EngineLoop.Step();
		EngineLoop.Step();

		BPIAPResult? result = null;
		iap.TryPurchase(TownIdentifier.Stars1, (town, answer) => result = answer);

		Assert.Equal(BPIAPResult.ErrorOnPurchase, result);
		Assert.False(iap.IsPurchasingAny());
	}
}
