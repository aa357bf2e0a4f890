using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The start as the program runs it: its scene builders, the boot through LaunchScene, and the player's typed lines
/// (Program.HandleLine), on the frame loop stepped fast.
/// </summary>
public class StartTests
{
	/// <summary>
	/// A fresh device (its own data folder) and a fresh process: FoxgloveLoader keeps the backend object it made in a
	/// static for the rest of the process, and every tutorial model made stays subscribed to the static chapter-completed
	/// event, which a test's boot must not inherit. Then LaunchScene loads.
	/// </summary>
	internal static void Boot()
	{
		EngineLoop.Reset();
		EngineLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "start-tests", Guid.NewGuid().ToString("N"));
		typeof(FoxgloveLoader).GetField("DidInitFoxglove", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		typeof(TutorialStepMessenger).GetField("onChapterCompleted", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		FoxgloveLoader.Dataset = null;
		Program.RegisterScenes();
		SceneManager.LoadScene(Program.LaunchScene);
	}

	/// <summary>The menu is initialized and the switch to it is over (its loading screen is gone).</summary>
	internal static bool MenuReady()
	{
		return SingleSceneSingleton<MenuGUIManager>.Exists && SingleSceneSingleton<MenuGUIManager>.Instance.IsInitialized
			&& !SceneManager.GetSceneByName("GUI_LoadingScreen").isLoaded;
	}

	/// <summary>Boots to the privacy-terms popup, which holds the boot until the player accepts, then on to the menu.</summary>
	internal static void BootToMenu()
	{
		Boot();
		Assert.True(EngineLoop.StepUntil(() => GDPRPopupReferencer.GDPRPopup != null && GDPRPopupReferencer.GDPRPopup.gameObject.activeInHierarchy, 3000));
		EngineLoop.StepUntil(() => false, 300);
		Assert.False(SingleSceneSingleton<MenuGUIManager>.Exists);

		Program.HandleLine("click OnPressAccept");
		Assert.True(EngineLoop.StepUntil(MenuReady, 10000));
	}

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
