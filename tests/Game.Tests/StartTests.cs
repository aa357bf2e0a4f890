using UnityEngine;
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
	public void ANewDeviceBootsThroughThePrivacyTermsIntoTheTutorialsFirstBattleAndTutorialSkipLeavesItForAFreeMenu()
	{
		BootToTutorial();
		Assert.True(Brameren.GDPRHelper.TermsAccepted);
		Assert.True(SingleSceneSingleton<PlayerProfile>.Instance.IsReady);
		Assert.Equal(TutorialChaptersIdentifier.FirstBattle, TutorialStepMessenger.Instance.CurrentChapter);
		Assert.False(SceneManager.GetSceneByName(Program.LaunchScene).isLoaded);

		Program.HandleLine("TutorialSkip");
		Assert.True(EngineLoop.StepUntil(MenuReady, 10000));
		Assert.Equal(SingleSceneSingleton<GalraTixSettings>.Instance.Menu, GalraTixSettings.Current);
		Assert.False(TutorialStepMessenger.IsInTutorial);
		Assert.False(SwipeController.TutorialBlockSwiping);
		long completed;
		FoxgloveLoader.Dataset.GetSection("profile").Get("tutorial_completed", out completed, 0L);
		Assert.Equal(1L, completed);
	}

	/// <summary>
	/// The typed lines that play the tutorial's first battle (README): the guide's and the texts' taps, and the player's
	/// forced act of each turn (a drag or a tile) with its submit.
	/// </summary>
	static readonly string[] FirstBattle =
	{
		"click raycastable", "click raycastable", "click raycastable", "click raycastable", "click EndStep", "click raycastable",
		"drag 3.4 4.4", "click submitActionButton", "click 6.4", "click submitActionButton", "click 5.2", "click submitActionButton",
		"click raycastable", "click EndStep", "click 4.4", "click submitActionButton", "click 4.5", "click submitActionButton",
		"click raycastable",
	};

	[Fact]
	public void TheTutorialsFirstBattleIsPlayedByTypedLinesToThePlayersWinThenItsNameEntryTakesTheTypedNameAsTheMenusDoes()
	{
		BootToTutorial();
		TutorialStepMessenger steps = TutorialStepMessenger.Instance;
		System.Func<bool> forcedAct = () => steps.TryGetStepInfo_GetMoveActionData(out _) || steps.TryGetStepInfo_GetShootActionData(out _)
			|| steps.TryGetStepInfo_GetReloadActionData(out _);
		foreach (string line in FirstBattle)
		{
			// a tile waits for the turn's forced act, a button for itself
			string target = line.Split(' ')[1];
			Assert.True(EngineLoop.StepUntil(target.Contains(".") ? forcedAct : () => Pressable(target), 3000), line);
			EngineLoop.StepUntil(() => false, 30);
			Program.HandleLine(line);
		}

		Assert.True(EngineLoop.StepUntil(() => SingleSceneSingleton<IngameGUIManager>.Instance.IsShowingEndGameResults, 3000));
		IScoreManager scores = SingleSceneSingleton<BoardManager>.Instance.ScoreManager;
		Assert.Equal(1, scores.GetPlayerPosition(SingleSceneSingleton<PlayerProfile>.Instance.UID));
		Assert.Equal(TutorialChaptersIdentifier.NameInput, steps.CurrentChapter);
		long chapter = 0;
		Assert.True(EngineLoop.StepUntil(() => FoxgloveLoader.Dataset.GetSection("profile").Get("tutorial_chapter", out chapter, 0L) && chapter == (long)TutorialChaptersIdentifier.NameInput, 300));

		// the name step's field drops the space as it is typed, as the settings' name popup does
		Assert.True(EngineLoop.StepUntil(() => Pressable("OnPressContinue") && !Pressable("OnPressSkipRoutines"), 3000));
		Click("OnPressContinue");
		Assert.True(EngineLoop.StepUntil(() => Pressable("EndStep"), 20000));
		Click("EndStep");
		Program.HandleLine("type nickNameInputField Slim Jim");
		EngineLoop.StepUntil(() => false, 120);
		Click("OnPressConfirmNickName");
		Assert.True(EngineLoop.StepUntil(() => steps.CurrentChapter == TutorialChaptersIdentifier.Classes, 600));
		Assert.Equal("SlimJim", SingleSceneSingleton<PlayerProfile>.Instance.Nick.value);
	}

	[Fact]
	public void AfterADisconnectAtTheMenuADisconnectInALaterMatchRejoinsItsRoom()
	{
		// skipped from inside the tutorial's match, whose room stays joined
		BootToTutorial();
		Program.HandleLine("TutorialSkip");
		Assert.True(EngineLoop.StepUntil(MenuReady, 10000));
		Program.HandleLine("PhotonDisconnectTest");
		EngineLoop.StepUntil(() => false, 30);
		Program.HandleLine("PhotonReconnectTest");

		Click("OnPressStartGame");
		Assert.True(EngineLoop.StepUntil(() => GameSimulation.Exists && GameSimulation.Instance.CurrentPhase is ActionPhase, 20000));
		string room = PhotonNetwork.room.Name;
		Program.HandleLine("PhotonDisconnectTest");
		EngineLoop.StepUntil(() => false, 30);
		Assert.Null(PhotonNetwork.room);
		Program.HandleLine("PhotonReconnectTest");
		Assert.True(EngineLoop.StepUntil(() => PhotonNetwork.room != null, 3000));
		Assert.Equal(room, PhotonNetwork.room.Name);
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
		Assert.True(EngineLoop.StepUntil(() => Pressable("OnPressContinue")
			&& !Pressable("OnPressSkipRoutines"), 3000));
		Program.HandleLine("click OnPressContinue");
		Assert.True(EngineLoop.StepUntil(MenuReady, 20000));
		Assert.False(SceneManager.GetSceneByName("Game").isLoaded);
	}
}
