using System;
using System.IO;
using System.Reflection;
using Brameren;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The setup the tests share: a fresh device signed in to the offline server (OfflineStubContext) with the Foxglove
/// object as the start builds it, and the boot through the start's scenes.
/// </summary>
internal static class TestSession
{
	/// <summary>A fresh device: the engine reset and its own data folder (PlayerPrefs and saves).</summary>
	internal static void NewDevice()
	{
		EngineLoop.Reset();
		EngineLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	}

	/// <summary>
	/// The Foxglove object as the start builds it over the connection: ServerMessenger and the user's Dataset, and
	/// when <paramref name="menu"/> the Managers scene's MetaGame and PlayerProfile over that dataset.
	/// </summary>
	internal static Dataset Foxglove(StubConnection connection, bool menu)
	{
		GameObject go = new GameObject("Foxglove");
		go.SetActive(false);
		ServerMessenger messenger = go.AddComponent<ServerMessenger>();
		messenger.SetConnection(connection);
		Dataset dataset = go.AddComponent<Dataset>();
		dataset.model = "user";
		dataset.messenger = messenger;
		if (menu)
		{
			MetaGame meta = go.AddComponent<MetaGame>();
			meta.Messenger = messenger;
			meta.UserData = dataset;
			SceneKit.Set(go.AddComponent<PlayerProfile>(), "UserData", dataset);
		}
		go.SetActive(true);
		return dataset;
	}

	/// <summary>
	/// A fresh device with the data sheets and the user id 1 in the keychain, the offline server's account under "1",
	/// and the Foxglove object (see Foxglove).
	/// </summary>
	internal static Dataset Connect(bool menu = false)
	{
		NewDevice();
		DataManager.Create();
		Keychain.Set("uid", "1");
		StubConnection connection = new StubConnection();
		connection.RegisterContext("1", new OfflineStubContext());
		return Foxglove(connection, menu);
	}

	/// <summary>Steps the frame loop until the session's PlayerProfile is ready.</summary>
	internal static PlayerProfile ProfileReady(Dataset dataset)
	{
		PlayerProfile profile = dataset.GetComponent<PlayerProfile>();
		Assert.True(EngineLoop.StepUntil(() => profile.IsReady, 600));
		return profile;
	}

	/// <summary>
	/// A fresh device signed in as user 1 with the offline server, and the Managers scene's
	/// MetaGame and PlayerProfile over its dataset, stepped until the profile is ready.
	/// </summary>
	internal static Dataset StartSession()
	{
		Dataset dataset = Connect(true);
		ProfileReady(dataset);
		return dataset;
	}

	/// <summary>
	/// A fresh process on a fresh device (its own data folder), or on the device used last: FoxgloveLoader keeps the
	/// backend object it made in a static for the rest of the process, and every tutorial model made stays subscribed to
	/// the static chapter-completed event, which a test's boot must not inherit. Then LaunchScene loads.
	/// </summary>
	internal static void Boot(bool newDevice = true)
	{
		if (newDevice)
			NewDevice();
		else
			EngineLoop.Reset();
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

	/// <summary>
	/// Breaks each class out of jail as its class cell does (TryBreakOutOfJail, then the class is picked to lead the
	/// team), stepping until the server has answered both.
	/// </summary>
	internal static void BreakOut(params PlayerClassIdentifier[] classes)
	{
		foreach (PlayerClassIdentifier c in classes)
		{
			bool? freed = null, picked = null;
			Assert.True(MetaGame.CharacterCards.TryBreakOutOfJail(c, ok => freed = ok));
			Assert.True(EngineLoop.StepUntil(() => freed.HasValue, 300));
			Assert.True(freed.Value);
			Assert.True(MetaGame.CharacterCards.TrySelectClass(c, 0, ok => picked = ok));
			Assert.True(EngineLoop.StepUntil(() => picked == true, 300));
		}
	}

	/// <summary>
	/// Boots to the privacy-terms popup, which holds the boot until the player accepts, and accepts them (a new device,
	/// or the one whose account <see cref="BootToMenu"/> made).
	/// </summary>
	static void BootAndAcceptTerms(bool newDevice)
	{
		Boot(newDevice);
		Assert.True(EngineLoop.StepUntil(() => GDPRPopupReferencer.GDPRPopup != null && GDPRPopupReferencer.GDPRPopup.gameObject.activeInHierarchy, 3000));
		EngineLoop.StepUntil(() => false, 300);
		Assert.False(SingleSceneSingleton<MenuGUIManager>.Exists);

		Program.HandleLine("click OnPressAccept");
	}

	/// <summary>A new device goes on from the privacy terms to the tutorial's first battle, until its match shows.</summary>
	internal static void BootToTutorial()
	{
		BootAndAcceptTerms(true);
		Assert.True(EngineLoop.StepUntil(() => GalraTixSettings.Current == SingleSceneSingleton<GalraTixSettings>.Instance.Tutorial
			&& SingleSceneSingleton<IngameGUIManager>.Exists && !SceneManager.GetSceneByName("GUI_LoadingScreen").isLoaded, 10000));
	}

	/// <summary>
	/// A new device whose account the offline server keeps as having completed the tutorial (a player past it) goes on
	/// from the privacy terms to the menu.
	/// </summary>
	internal static void BootToMenu()
	{
		NewDevice();
		DataManager.Create();
		ChangeAccount(account => account.Set("profile", "tutorial_completed", 1, false));
		BootAndAcceptTerms(false);
		Assert.True(EngineLoop.StepUntil(MenuReady, 10000));
	}

	/// <summary>
	/// Quits and starts the same device again, up to the menu (its terms were accepted on its first start);
	/// <paramref name="account"/> first changes what the offline server keeps of the account, as the new start finds it.
	/// </summary>
	internal static void RestartToMenu(Action<OfflineStubContext> account = null)
	{
		EngineLoop.Reset();
		if (account != null)
			ChangeAccount(account);
		Boot(false);
		Assert.True(EngineLoop.StepUntil(MenuReady, 10000));
	}

	/// <summary>Changes what the offline server keeps of the account "1" on this device, as the next start finds it.</summary>
	internal static void ChangeAccount(Action<OfflineStubContext> change)
	{
		OfflineStubContext context = new OfflineStubContext();
		context.SetUid("1");
		change(context);
	}

	/// <summary>Whether an object that goes by <paramref name="name"/> can be pressed now.</summary>
	internal static bool Pressable(string name)
	{
		return UnityEngine.EventSystems.EventSystem.PressableObjects().Exists(go => go.name == name);
	}

	/// <summary>Presses what goes by that name as a typed click does, once such a button shows, and lets the frames run a second.</summary>
	internal static void Click(string name)
	{
		string button = name.Split('/')[name.Split('/').Length - 1].Split('#')[0];
		EngineLoop.StepUntil(() => Pressable(button), 300);
		Program.HandleLine("click " + name);
		EngineLoop.StepUntil(() => false, 30);
	}

	/// <summary>Moves the clock on by seconds in one frame.</summary>
	internal static void Wait(float seconds)
	{
		float frame = EngineLoop.FrameSeconds;
		EngineLoop.FrameSeconds = seconds;
		EngineLoop.Step();
		EngineLoop.FrameSeconds = frame;
	}
}
