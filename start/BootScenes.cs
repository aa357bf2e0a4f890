// The start's scene builders for the boot: LaunchScene (the first scene), Managers (the managers that live for the
// whole run, the backend object among them), and the scene-group templates the GalraTix settings hold.
using System.Collections.Generic;
using Brameren;
using FENRIREX;
using GalraTix;
using UnityEngine;
using static SceneKit;

public static partial class Program
{
	/// <summary>The scene groups: what each template loads (the assets GalraTixSettings and the loaders refer to).</summary>
	static SceneGroupTemplate always, menu, game, tutorial;

	/// <summary>Registers the builder of every scene the code loads (the scene files), and makes the templates.</summary>
	public static void RegisterScenes()
	{
		always = Template("Always", null, "GUI_Popup", "GUI_Common");
		menu = Template("Menu", "GUI_Menu", "TeamSelect3D");
		game = Template("Game", "Game", "GUI_Ingame");
		tutorial = Template("Tutorial", "Tutorial", "GUI_Ingame");

		ConcreteFor[typeof(TSEffectsGroup)] = typeof(TSEffectsGroupNormal);
		HiddenTypes.Add(typeof(TSViewController));
		UntouchableTypes.Add(typeof(TSEffectsGroup));
		OptionalAssets.Add(typeof(TSEffectGroupTriggerSettings));
		EmptyFields.Add("RootViewController.nextViewController");
		PrefabFields.UnionWith(new[]
		{
			"ActionVisualReferencer.floatingText", "ActionVisualReferencer.dustStormWWarning", "ActionVisualReferencer.cannonTriggerHighlight",
			"FlyOffReferencer.*", "ParticleSystemReferencer.*",
		});
		// The battle screen's arrows step its tab bar (hidden at either end, as the tab bar stops there); the HUD's
		// pause button opens the pause screen.
		ButtonHandlers["BattlePlayGameView.leftButton"] = "tabBarMenu.SelectPreviousTab";
		ButtonHandlers["BattlePlayGameView.rightButton"] = "tabBarMenu.SelectNextTab";
		ButtonHandlers["HUDViewController.pauseButton"] = "OnPressMenu";
		// Buttons that sit in the objects their views show only when the press can act: a class cell's choose and details
		// buttons while its class is previewed, a gear slot's remove button, a complete poker hand's claim button, the
		// search's cancel button, the friendly match's host and lobby buttons, a warrant's replace and info buttons on a
		// warrant (not on an empty place). (The war chest's open button is the cell itself: pressed before the chest is
		// full, it says how many kills are missing.)
		HandlerPlaces["ClassGridViewCell.OnPressTeamSelectChoose"] = "teamSelectButtonContainer";
		HandlerPlaces["ClassGridViewCell.OnPressTeamSelectLoadout"] = "teamSelectButtonContainer";
		HandlerPlaces["GearSlotViewSubCell.OnPressRemoveCell"] = "removeButton";
		HandlerPlaces["CasinoPokerCardClaimRequirement.OnPress_Claim"] = "enabledClaimButton";
		HandlerPlaces["SearchingViewController.OnPressCancelSearch"] = "cancelButtonObject";
		HandlerPlaces["FriendlyMatchViewController.OnPressHostMatch"] = "hostGameButtonContainer";
		HandlerPlaces["CreateJoinViewController.OnPressStartGame"] = "startGameHostButton";
		HandlerPlaces["LobbyPlayerCell.OnPressInvite"] = "inviteButtonContainer";
		HandlerPlaces["LobbyPlayerCell.OnPressKick"] = "kickButtonContainer";
		HandlerPlaces["WarrantsQuestCell.OnPressReplace"] = "questContainer";
		HandlerPlaces["WarrantsQuestCell.OnPressInfo"] = "questContainer";
		// The team's three slots, on the overlay over the 3D team; an event's three ante multipliers, on its battle button;
		// the two classes a player can spawn next.
		IndexedHandlers["TeamSelectViewController.OnPressTeamSlot"] = 3;
		HandlerPlaces["TeamSelectViewController.OnPressTeamSlot"] = "classSelect3DButtonOverlay";
		IndexedHandlers["BattlePlayGameView.OnPressMultiplierbutton"] = 3;
		HandlerPlaces["BattlePlayGameView.OnPressMultiplierbutton"] = "eventBattleButton";
		IndexedHandlers["PlayerChooseNextClassView.OnPressClassCell"] = 2;
		// The custom popups' buttons: the not-enough-currency prompt's purchase, extra and close buttons, each in its
		// container, and the Facebook privacy prompt's privacy policy, accept and close buttons.
		IndexedHandlers["BPPopupView.OnPressNotEnoughCurrency"] = 3;
		HandlerPlaces["BPPopupView.OnPressNotEnoughCurrency"] = "notEnoughCurrencyView.purchaseButtonContainer,notEnoughCurrencyView.extraButtonContainer,closeButtonContainer";
		IndexedHandlers["BPPopupView.OnPressGDPRFacebook"] = 3;
		HandlerPlaces["BPPopupView.OnPressGDPRFacebook"] = "gdprFacebookView.buttonsContainer";
		// A town tier cell's "unlocks at rank" line, which the cell hides (its container) for an unlocked tier; the
		// particles of a town sign's unlock effect, which the sign sets free when it flies to the battle screen.
		ContainedFields.Add("TownTierSelectCell.unlocksAtRankText");
		FieldParts["TownTierSelectEffects.unlockParticlePlay"] = typeof(ParticleSystem);
		// The team screen's class grid sits in the grid's container (hidden while a class is being placed) within the team
		// screen's container (hidden while a class's details show); the choice of a slot shows its cells only while it shows.
		FieldPlaces["TeamSelectViewController.gridContainer"] = "teamSelectContainer";
		FieldPlaces["TeamSelectViewController.classesTableView"] = "gridContainer";
		FieldPlaces["ChooseClassView.classCellParent"] = "mainContainer";
		HiddenFields.Add("ChooseClassView.mainContainer");
		// The friendly match's overlay shows only while a host request runs.
		HiddenFields.Add("FriendlyMatchViewController.hostingGameOverlay");
		// The results' continue button sits in its canvas group, which lets it take touches once the scores are shown;
		// while they are revealed, the skip area takes the taps that skip the reveal.
		HandlerPlaces["ScoreScreenTableView.OnPressContinue"] = "continueCanvasGroup";
		HandlerPlaces["ScoreScreenTableView.OnPressSkipRoutines"] = "skipRaycastable";
		HandlerPlaces["ResultsViewController.OnPressContinue"] = "scoreScreenView.tableView.skipRaycastable";
		// The menu popups' back buttons.
		PrivateHandlers.UnionWith(new[] { "PopupMenuViewController.OnPressBack", "FameBoardViewController.OnPressBack", "SettingsViewController.OnPressBack" });

		Register(LaunchScene, BuildLaunchScene);
		Register("Managers", BuildManagers);
		RegisterGuiScenes();
		RegisterMenuScenes();
		RegisterGameScenes();
		RegisterDevScenes();
		RegisterTutorialPrefabs();
	}

	/// <summary>
	/// The offline server: the in-process connection, with the server's stand-in serving the account "1", and under ""
	/// (requests without an id) its matchmaker, which also hands a new device (no id yet) that account.
	/// </summary>
	public static StubConnection ConnectOfflineServer()
	{
		var account = new OfflineStubContext();
		var connection = new StubConnection();
		connection.RegisterContext("1", account);
		connection.RegisterContext(string.Empty, new OfflineMatchmakerContext(account));
		return connection;
	}

	internal static SceneGroupTemplate Template(string name, string activeScene, params string[] normalScenes)
	{
		var template = ScriptableObject.CreateInstance<SceneGroupTemplate>();
		template.name = name;
		template.ActiveScene = activeScene;
		Set(template, "normalScenes", normalScenes);
		return template;
	}

	/// <summary>LaunchScene: LaunchSceneScript, which drives the boot, and the startup sound it keeps alive.</summary>
	static void BuildLaunchScene()
	{
		AudioSource startupSFX = Add<AudioSource>(Object("StartupSFX"));
		var launch = Make<LaunchSceneScript>("LaunchSceneScript", null, s =>
		{
			Set(s, "framesToWait", 1);
			Set(s, "managerSceneName", "Managers");
			Set(s, "startupSFX", startupSFX);
		});
		Activate(startupSFX, launch);
	}

	/// <summary>
	/// Managers: the settings, the backend object (FoxgloveLoader and its prefab: ServerMessenger, the user Dataset,
	/// MetaGame, PlayerProfile, GDPRHelper, the ads, Google Play Games and Facebook helpers), the data, purchase, audio
	/// settings and localization managers, the match and Photon managers, the debug console (with the FPS counter's
	/// commands) and the push reminders.
	/// </summary>
	static void BuildManagers()
	{
		var initializer = Make<SceneInitializer>("SceneInitializer");
		var fenrirex = Make<FENRIREXSettingsImplementation>("FENRIREXSettings");
		var settings = Make<GalraTixSettings>("GalraTixSettings", null, s =>
		{
			s.Menu = menu;
			s.Game = game;
			s.Tutorial = tutorial;
		});

		var messenger = Prefab<ServerMessenger>("Foxglove");
		GameObject foxglove = messenger.gameObject;
		Add<OfflineServer>(foxglove);
		var dataset = Add<Dataset>(foxglove, d =>
		{
			d.model = "user";
			d.messenger = messenger;
		});
		Add<MetaGame>(foxglove, m =>
		{
			m.Messenger = messenger;
			m.UserData = dataset;
		});
		Add<PlayerProfile>(foxglove, p => Set(p, "UserData", dataset));
		Add<GDPRHelper>(foxglove, g => g.UserData = dataset);
		Add<IronSourceHelper>(foxglove, h => h.UserData = dataset);
		Add<GooglePlayServicesHelper>(foxglove, h => h.UserData = dataset);
		var facebook = Add<FacebookHelper>(foxglove, h => h.userData = dataset);
		Add<TSFacebookUtil>(foxglove, u =>
		{
			u.UserData = dataset;
			Set(u, "facebookHelper", facebook);
		});
		var loader = Make<FoxgloveLoader>("FoxgloveLoader", null, l => Set(l, "foxglovePrefab", dataset));

		var data = Make<RuntimeModelDataManager>("RuntimeModelDataManager");
		var purchases = Make<ObverenIAP>("ObverenIAP");
		// The player's sound and music switches pick the audio mixer's snapshots (there is no mixer to blend).
		var audioSettings = Make<PlayerAudioSettingsApplier>("PlayerAudioSettingsApplier", null, a =>
		{
			foreach (string snapshot in new[] { "nonMuted", "musicMuted", "SFXMuted", "masterMuted" })
				Set(a, snapshot, new UnityEngine.Audio.AudioMixerSnapshot { name = snapshot });
		});
		var localization = Make<TSLocalization>("TSLocalization", null, l => Set(l, "settings", Resources.Load<LocalizationSettings>("LocalizationSettings")));
		var console = Make<Opencoding.Console.DebugConsole>("DebugConsole");
		Add<BPDebugConsole>(console.gameObject);
		Fill(console.GetComponent<BPDebugConsole>());
		Add<FPSCounterCheats>(console.gameObject);
		var push = Make<PushNotificationManager>("PushNotificationManager");

		GameObject network = Object("Multiplayer");
		Add<GameStarter>(network);
		Add<MultiplayerPlayerManager>(network);
		Add<NetworkConnectionManager>(network);
		Add<NetworkPlayersManager>(network);
		Add<NetworkPrivateLobbyManager>(network);
		Add<PrivateGameStarter>(network);
		Add<NetworkAllSyncCallHandler>(network);
		Add<NetworkAllSyncCallBytesHandler>(network);
		Add<NetworkReconnectSyncCallBytesHandler>(network);
		Add<NetworkSendDataToOthersHandler>(network);
		foreach (MonoBehaviour manager in network.GetComponents<MonoBehaviour>())
			Fill(manager);

		Activate(initializer, fenrirex, settings, loader, data, purchases, audioSettings, localization, console, push, network.transform);
	}
}

/// <summary>
/// The offline server's wiring on the backend object: before ServerMessenger starts, it gets the in-process connection
/// to the server's stand-in instead of a websocket.
/// </summary>
public class OfflineServer : MonoBehaviour
{
	void Awake()
	{
		// the public-IP lookup asks this machine's local server, never the live host the code names
		ServerMessenger.serverForPublicIp = ServerMessenger.localServerAddress.Replace("ws://", "http://");
		GetComponent<ServerMessenger>().SetConnection(Program.ConnectOfflineServer());
	}
}
