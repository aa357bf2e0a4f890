using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static TestSession;

/// <summary>
/// The Crew page's friendly match as the start's player plays it (Program.HandleLine): the sign-in gate, and a lobby
/// hosted over the offline server and the in-process relay, whose free places the host's bots fill.
/// </summary>
public class FriendlyMatchTests
{
	/// <summary>Presses the option of the open pop-over that shows <paramref name="text"/>.</summary>
	static void PressOption(string text)
	{
		PopOverCell cell = Object.FindObjectsOfType<PopOverCell>().Single(c => c.GetComponentsInChildren<Text>().Any(t => t.text == text));
		Assert.True(EventSystem.Press(cell.transform.Find("OnPressCell").gameObject));
		EngineLoop.StepUntil(() => false, 30);
	}

	[Fact]
	public void WithoutASignInTheFriendlyMatchShowsTheLoginRequiredPopup()
	{
		TestSession.BootToMenu();
		Click("CrewScreenTab/OnPressButton");
		Click("OnPressFriendlyMatch");
		Assert.True(EngineLoop.StepUntil(() => TSPopup.IsShowingPopup(), 300));
		Assert.Equal("popup_privatematch_login_required_message", GameObject.Find("Message").GetComponent<Text>().text);
		Assert.False(NetworkPrivateLobbyManager.Instance.IsInLobby);
	}

	[Fact]
	public void ASignedInHostOpensALobbySetsItsRulesAndStartsTheMatchWithBots()
	{
		FB.TestSignIn("friendly-host");
		try
		{
			TestSession.BootToMenu();
			// a full team, as the tutorial's Classes chapter leaves it
			TestSession.BreakOut(PlayerClassIdentifier.Sniper, PlayerClassIdentifier.Marauder);
			Click("CrewScreenTab/OnPressButton");
			Click("OnPressFriendlyMatch");

			// the rules: a goal of one kill (the third drop-down, general's goal) and no hazards (the first checkbox)
			Click("OnPressDropDown#3");
			PressOption("goal_kills1");
			Click("OnPressToggle#1");
			long gold = PlayerProfile.Instance.Gold.value;

			Click("OnPressHostMatch");
			Assert.True(EngineLoop.StepUntil(() => Object.FindObjectsOfType<LobbyPlayerCell>().Length == 4, 600));
			Assert.True(NetworkPrivateLobbyManager.Instance.IsHost);
			Assert.NotNull(PhotonNetwork.room);

			Click("OnPressStartGame");
			Assert.True(EngineLoop.StepUntil(() => GameSimulation.Exists && GameSimulation.Instance.CurrentPhase is ActionPhase, 20000));
			GameModeData mode = GameController.Instance.GameModeData;
			Assert.Equal(1, mode.matchRules.goal);
			Assert.False(mode.matchRules.allowHazards);
			MultiplayerCollectionData[] players = MultiplayerPlayerManager.Instance.PlayersData;
			Assert.Equal(4, players.Length);
			Assert.Equal(3, players.Count(p => p.aiControlled));
			long ante;
			DataManager.SettingsModel.TryGetValue(SettingsIdentifier.PRIVATE_MATCH_COST, out ante);
			Assert.Equal(gold - ante, PlayerProfile.Instance.Gold.value);
		}
		finally
		{
			FB.LogOut();
		}
	}
}
