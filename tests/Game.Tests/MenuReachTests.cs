using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The menu as a player reaches it: typed clicks (Program.HandleLine) on the buttons the start's scenes wire, by the
/// names the start gives them, on the frame loop stepped fast.
/// </summary>
public class MenuReachTests
{
	static bool Pressable(string name)
	{
		return EventSystem.PressableObjects().Any(go => go.name == name);
	}

	static void Click(string name)
	{
		Program.HandleLine("click " + name);
		EngineLoop.StepUntil(() => false, 30);
	}

	[Fact]
	public void TheBattleTabBarsSecondTabShowsTheEventScreenAndItsLeftArrowGoesBackToRanked()
	{
		TestSession.BootToMenu();
		Assert.False(Pressable("OnPressMultiplierbutton"));
		Assert.True(Pressable("rightButton"));

		// the tabs are clones of one prefab: the second goes by its place, and its button keeps the prefab's wiring
		Click("OnPressTabButton#2");
		Assert.True(Pressable("OnPressMultiplierbutton"));
		Assert.True(Pressable("leftButton"));
		Assert.False(Pressable("rightButton"));

		Click("leftButton");
		Assert.False(Pressable("OnPressMultiplierbutton"));
		Assert.True(Pressable("rightButton"));
	}

	[Fact]
	public void OnTheTeamScreenTheLeadersChooseButtonAndTheSecondSlotMoveTheLeaderThere()
	{
		TestSession.BootToMenu();
		Click("TeamSelectScreenTab/OnPressButton");
		Assert.True(EngineLoop.StepUntil(() => Pressable("OnPressTeamSelectChoose"), 300));
		PlayerClassIdentifier leader = MetaGame.CharacterCards.TeamSelected[0];

		Click("OnPressTeamSelectChoose");
		Click("OnPressTeamSlot#2");
		Assert.Equal(leader, MetaGame.CharacterCards.TeamSelected[1]);
	}
}
