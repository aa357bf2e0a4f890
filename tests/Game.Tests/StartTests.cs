using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using static TestSession;

/// <summary>
/// The start as the program runs it: its scene builders, the boot through LaunchScene, and the player's typed lines
/// (Program.HandleLine), on the frame loop stepped fast.
/// </summary>
public class StartTests
{
	[Fact]
	public void TheBootGoesThroughThePrivacyTermsTheNewPlayersProfileAndTheLoadingScreenToTheMainMenu()
	{
		BootToMenu();

		Assert.True(Brameren.GDPRHelper.TermsAccepted);
		Assert.True(SingleSceneSingleton<PlayerProfile>.Instance.IsReady);
		Assert.Equal(SingleSceneSingleton<GalraTixSettings>.Instance.Menu, GalraTixSettings.Current);
		Assert.False(SceneManager.GetSceneByName(Program.LaunchScene).isLoaded);
	}

	[Fact]
	public void OfflineGameStartPlaysAMatchAgainstBotsToAWinnerThenTheResultsLeadBackToTheMenu()
	{
		BootToMenu();

		Program.HandleLine("OfflineGameStart");
		Assert.True(EngineLoop.StepUntil(() => SingleSceneSingleton<IngameGUIManager>.Exists && SingleSceneSingleton<IngameGUIManager>.Instance.IsShowingEndGameResults, 100000));
		Assert.Equal(SingleSceneSingleton<GalraTixSettings>.Instance.Game, GalraTixSettings.Current);
		Assert.True(SingleSceneSingleton<BoardManager>.Instance.ScoreManager.IsThereAWinner());
		Assert.Equal(1, SingleSceneSingleton<PlayerProfile>.Instance.MatchesPlayed);

		// while the scores are revealed, a tap skips the reveal; then the continue button takes it
		Assert.True(EngineLoop.StepUntil(() => EventSystem.PressableObjects().Exists(go => go.name == "OnPressContinue")
			&& !EventSystem.PressableObjects().Exists(go => go.name == "OnPressSkipRoutines"), 3000));
		Program.HandleLine("click OnPressContinue");
		Assert.True(EngineLoop.StepUntil(MenuReady, 20000));
		Assert.False(SceneManager.GetSceneByName("Game").isLoaded);
	}
}
