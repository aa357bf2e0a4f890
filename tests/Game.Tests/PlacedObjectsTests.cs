using System.Collections.Generic;
using System.Linq;
using Brameren;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestSession;

/// <summary>
/// The match and app objects the start's scenes place (the HUD's emotes, the push reminders, the debug console's
/// developer scenes, the Google Play Games helper), reached as the player reaches them: typed lines
/// (Program.HandleLine), and the app's focus as the device gives it.
/// </summary>
public class PlacedObjectsTests
{
	[Fact]
	public void InAMatchTheHudShowsTheEmotesAndEachOneThePlayerPressesIsShown()
	{
		BootToMenu();
		Program.HandleLine("OfflineGameStart");
		Assert.True(EngineLoop.StepUntil(() => Pressable("OnPressEmotesShow"), 100000));
		var shown = new List<(long, int)>();
		SingleSceneSingleton<EmoteHandler>.Instance.OnShowEmote += (uid, index) => shown.Add((uid, index));

		// a press shows the emote and hides the emotes again; the player's own emotes are not held back by the cooldown
		foreach (string emote in new[] { "OnPressEmote#1", "OnPressEmote#3" })
		{
			Assert.False(Pressable("OnPressEmote"));
			Program.HandleLine("click OnPressEmotesShow");
			Program.HandleLine("click " + emote);
		}
		long player = SingleSceneSingleton<PlayerProfile>.Instance.UID;
		Assert.Equal(new[] { (player, 0), (player, 2) }, shown);
		Assert.True(Pressable("OnPressEmotesShow"));
	}

	[Fact]
	public void LeavingTheAppSetsTheRemindersOfTheStrongboxCountdownAndTheCasinosFreeCardAndComingBackCancelsThem()
	{
		BootToMenu();
		StrongBoxFNModel boxes = MetaGame.StrongBox;
		Program.HandleLine("StrongboxGive Wooden");
		Assert.True(EngineLoop.StepUntil(() => boxes.SlotData[0].state == SlotState.Idle, 300));
		boxes.StrongboxStartCountdown(0, null);
		Assert.True(MetaGame.PokerCards.TryOpenFreePokerbox(null));
		Assert.True(EngineLoop.StepUntil(() => boxes.SlotData[0].state == SlotState.Countdown && MetaGame.PokerCards.GetFreeCardCooldownTimeLeftInSeconds() > 0f, 300));

		EngineLoop.Focus(false);
		int Delay(string title) => NotificationHelper.pending.Single(n => n.title == TSLocalization.GetTranslation(title)).secondsFromNow;
		int toOpen = DataManager.StrongboxModel.GetSecondsToOpen(StrongboxIdentifier.Wooden);
		DataManager.SettingsModel.TryGetValue(SettingsIdentifier.POKERBOX_FREE_COOLDOWN, out float cooldown);
		Assert.InRange(Delay("pushnotification_strongbox_unlocked_title"), toOpen - 5, toOpen);
		Assert.InRange(Delay("pushnotification_casino_title"), cooldown - 5, cooldown);
		// a strongbox counts down: no reminder that none is opening
		Assert.DoesNotContain(NotificationHelper.pending, n => n.title == TSLocalization.GetTranslation("pushnotification_strongbox_nounlocks_title"));

		EngineLoop.Focus(true);
		Assert.Empty(NotificationHelper.pending);
	}

	[Fact]
	public void TheQuestTestSceneListsThePlayersQuestsOverTheMenuUntilItIsClosed()
	{
		BootToMenu();
		Program.HandleLine("DailyQuestsTestOpen");
		Assert.True(EngineLoop.StepUntil(() => Pressable("OnPressCellView"), 300));
		QuestList list = Object.FindObjectOfType<QuestList>();
		Assert.Equal(BPQuestManager.Instance.GetAllQuests().Select(q => q.Title + ": " + q.Description),
			list.cellViews.Where(c => c.container.activeSelf).Select(c => c.text.text));
		Assert.True(MenuReady());

		Program.HandleLine("DailyQuestsTestClose");
		Assert.True(EngineLoop.StepUntil(() => !SceneManager.GetSceneByName("DailyQuestsTestScene").isLoaded, 300));
		Assert.Null(Object.FindObjectOfType<QuestList>());
	}

	[Fact]
	public void ThePreviewerShowsItsPanelsAndLoadsItsFirstPieceThroughTheBundleLoaderWhoseBundleIsMissing()
	{
		BootToMenu();
		Program.HandleLine("PreviewerOpen");
		Assert.True(EngineLoop.StepUntil(() => Pressable("OnPress_ToggleLightSettings"), 300));
		Assert.False(Pressable("TheOutlands Button"));
		Program.HandleLine("click OnPress_ToggleLightSettings");
		Assert.True(Pressable("TheOutlands Button"));

		// the piece's load went through to the bundle loader (its audio's place is made): no piece stands
		BOPreviewerBoardObjectLoader loader = Object.FindObjectOfType<BOPreviewerBoardObjectLoader>();
		Assert.True(EngineLoop.StepUntil(() => SceneManager.GetSceneByName("BOPreviewer").GetRootGameObjects().Any(go => go.name == "BoardObject AudioControllers"), 300));
		EngineLoop.StepUntil(() => false, 30);
		Assert.Equal(0, loader.spawnContainer.transform.childCount);
	}

	[Fact]
	public void AtBootGooglePlayGamesSignsNobodyInAndThePlayerGoesOnUnverified()
	{
		BootToMenu();
		GooglePlayServicesHelper helper = GooglePlayServicesHelper.Instance;
		Assert.NotNull(helper);
		Assert.False(helper.Authenticated);
		Assert.False(helper.Authenticating);
		Assert.False(helper.PlayerVerified);
	}
}
