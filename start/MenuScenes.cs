// The start's scene builders for the Menu template: GUI_Menu (the menu GUI: navigation, the swipeable main screens
// and the view controllers) and TeamSelect3D (the team's 3D view and the menu music).
using System;
using System.Collections.Generic;
using FENRIREX;
using GalraTix;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static partial class Program
{
	static void RegisterMenuScenes()
	{
		Register("GUI_Menu", BuildMenu);
		Register("TeamSelect3D", BuildTeamSelect);
	}

	/// <summary>
	/// GUI_Menu: MenuGUIManager on its canvas, with the root navigation (its root view pushes the next view), the
	/// main swipe controller over the five main screens (MenuSegment order: casino, team select, play, crew, more; the
	/// play screen's event battle button with its three ante multipliers) and the other view controllers; the objects
	/// found by reference ("MatchMakingSearchUI", and on the battle screen "TTSELECT_AnimateToPosition"); the tutorial's
	/// step manager.
	/// </summary>
	static void BuildMenu()
	{
		var initializer = Make<SceneInitializer>("SceneInitializer");
		var searchUI = Make<SceneObjectReference>("MatchMakingSearchUI", null, r => Set(r, "referenceName", "MatchMakingSearchUI"));

		GameObject gui = Object("MenuGUIManager");
		Canvas canvas = UICanvas(gui);
		// The screen's size: the canvas fills it, each main screen is as wide, and the canvas camera looks at the
		// canvas from where it fills its view.
		var screenSize = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
		((RectTransform)gui.transform).sizeDelta = screenSize;
		canvas.worldCamera.transform.localPosition = new Vector3(0f, 0f, -screenSize.y / 2f / (float)System.Math.Tan(canvas.worldCamera.fieldOfView * Mathf.Deg2Rad / 2f));

		var rootNav = Make<TSNavigationController>("RootNavigation", gui.transform, n => Set(n, "canvas", canvas), "rootViewController");
		var rootView = Make<RootViewController>("RootViewController", rootNav.transform);
		rootNav.rootViewController = rootView;
		var popupsNav = Make<TSNavigationController>("MenuPopupsNavigation", gui.transform, n => Set(n, "canvas", canvas));
		// The scene's player of the particles that fly rewards to their counters.
		Make<UIParticleMoveToPlayer>("UIParticleMoveToPlayer", gui.transform);

		var swipe = Add<SwipeController>(Object("MainSwipeController", gui.transform), s =>
		{
			Set(s, "canvas", canvas);
			Set(s, "canvasCamera", canvas.worldCamera);
			// A tab's press slides the screens over (a fraction of the way left and a steady step each second).
			Set(s, "fractionMovementPerSecond", 8f);
			Set(s, "pixelMovementPerSecond", 1000f);
		});
		var screens = new List<TSViewController>
		{
			Screen<CasinoViewController>(swipe, "Casino"),
			Screen<TeamSelectViewController>(swipe, "TeamSelect"),
			Screen<BattleViewController>(swipe, "Play"),
			Screen<GangViewController>(swipe, "Crew"),
			Screen<TownViewController>(swipe, "More", TownScreen),
		};
		var buttons = new List<SwipeControllerButton>();
		foreach (TSViewController screen in screens)
			buttons.Add(Make<SwipeControllerButton>(screen.transform.parent.name + "Tab", swipe.transform));
		Set(swipe, "swipeComponentContainers", screens);
		Set(swipe, "buttons", buttons);
		Set(swipe, "selectedSwipeComponent", screens[(int)MenuSegment.Play]);
		Fill(swipe);
		var battlePlayGameView = Make<BattlePlayGameView>("BattlePlayGameView", screens[(int)MenuSegment.Play].transform, v =>
		{
			Set(v, "rankedGameModeViewPrefab", GameModeViewPrefab<RankedPlayGameModeView, RankedTownSign>("rankedGameModeViewPrefab"));
			Set(v, "eventGameModeViewPrefab", GameModeViewPrefab<EventPlayGameModeView, EventTownSign>("eventGameModeViewPrefab"));
			Set(v, "eventBattleButton", Make<EventBattleButton>("eventBattleButton", v.transform, b => Sized(b, "multiplierButtons", 3)));
		});
		// Where a picked town tier's sign flies to: the battle screen's town sign.
		Make<SceneObjectReference>("TTSELECT_AnimateToPosition", battlePlayGameView.transform, r => Set(r, "referenceName", "TTSELECT_AnimateToPosition"));
		// The play screen's strongbox slots (a cell per slot, from the cell prefab), war chest (a strike per point of its
		// score, up to the max score) and wanted status (the indicator's streak and time left, the poster's bounty; the
		// streak and the bounty show on the console).
		Transform play = screens[(int)MenuSegment.Play].transform;
		Make<StrongboxView>("StrongboxView", play);
		DataManager.SettingsModel.TryGetValue(SettingsIdentifier.WarBox_MaxScore, out int warBoxMaxScore);
		Make<WarChestCell>("WarChestCell", play, c => Sized(c, "allStrikes", warBoxMaxScore));
		Make<BattleWantedView>("BattleWantedView", play, w =>
		{
			GameObject indicator = Object("wantedIndicator", w.transform);
			Set(w, "wantedIndicator", new BattleWantedView.WantedIndicator
			{
				container = indicator,
				kills = Echo(Add<Text>(Object("kills", indicator.transform))),
				timeLeft = Add<Text>(Object("timeLeft", indicator.transform)),
			});
			Set(w, "wantedPosterPrefab", Prefab<WantedPosterObject>("wantedPosterPrefab", p => Set(p, "rewardText", Echo(Add<Text>(Object("rewardText", p.transform))))));
		});

		Add<MenuGUIManager>(gui, m =>
		{
			Set(m, "rootNavController", rootNav);
			Set(m, "menuPopupsNavController", popupsNav);
			Set(m, "rootViewController", rootView);
			Set(m, "teamSelectViewController", screens[(int)MenuSegment.TeamSelect]);
			Set(m, "gangViewController", screens[(int)MenuSegment.Crew]);
			Set(m, "townViewController", screens[(int)MenuSegment.More]);
			Set(m, "battlePlayGameView", battlePlayGameView);
			// Two views held in fields of the views' base type: the town tier select and the settings.
			Set(m, "townTierViewController", Hidden(Make<TownTierSelectViewController>("townTierViewController", gui.transform)));
			Set(m, "settingsViewController", Hidden(Make<SettingsViewController>("settingsViewController", gui.transform)));
			// The promotion popup's cost: a text with its outline.
			Set(m, "promotionPopupViewController", Hidden(Make<PromotionPopupViewController>("promotionPopupViewController", gui.transform, p =>
			{
				GameObject cost = Object("promoteCostText", p.transform);
				Set(p, "promoteCostTexts", new[] { Add<Text>(cost) });
				Set(p, "promoteCostTextsOutlines", new[] { Add<NicestOutline>(cost, o => o.Outlines.Add(new NicestOutline.Outline())) });
			})));
			// The friendly match's lobby: its game mode view with a friendly town sign (taking no touches, as the battle
			// screen's), and the grid of its players' cells.
			Set(m, "createJoinViewController", Hidden(Make<CreateJoinViewController>("createJoinViewController", gui.transform, c =>
			{
				Set(c, "friendlyGameModeViewPrefab", Prefab<FriendlyPlayGameModeView>("friendlyGameModeViewPrefab", v =>
					Set(v, "townSignPrefab", Prefab<FriendlyTownSign>("friendlyGameModeViewPrefabTownSign", s =>
						Set(s, "canvasGroup", Add<CanvasGroup>(s.gameObject, g => g.interactable = g.blocksRaycasts = false))))));
				Make<LobbyGridView>("LobbyGridView", c.transform, g => Set(g, "lobbyPlayerCell", Prefab<LobbyPlayerCell>("lobbyPlayerCell")));
			})));
			// The header's player name; the nickname popup, whose input field passes each edit and its end to the popup.
			Set(m, "playerStatsViewController", Hidden(Make<PlayerStatsViewController>("playerStatsViewController", gui.transform, p =>
				Set(p, "playerNameTextCollection", Echo(Add<Text>(Object("playerNameTextCollection", p.transform)))))));
			Set(m, "editNamePopupPrefab", Prefab<EditNamePopup>("editNamePopupPrefab", NameInput));
			Set(m, "mainSwipeController", swipe);
			Set(m, "sceneInitializer", initializer);
		});
		Fill(gui.GetComponent<MenuGUIManager>());
		Activate(initializer, searchUI, gui.transform, TutorialSteps());
	}

	/// <summary>
	/// A main screen of the swipe controller: its view controller, on its own canvas, on a screen object the
	/// controller lays out.
	/// </summary>
	static T Screen<T>(SwipeController swipe, string name, Action<T> set = null) where T : TSViewController
	{
		GameObject screen = Object(name + "Screen", swipe.transform);
		T view = Make<T>(typeof(T).Name, screen.transform, set);
		Add<Canvas>(view.gameObject);
		((RectTransform)screen.transform).sizeDelta = ((RectTransform)view.transform).sizeDelta = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
		return view;
	}

	/// <summary>
	/// The More screen's town: a container per tab (store, bank), which the tab bar shows (the store's first, as its tab
	/// is), each with its table; the bank's table is the second, where the view looks for it.
	/// </summary>
	static void TownScreen(TownViewController town)
	{
		GameObject store = Object("storeContainer", town.transform);
		GameObject bank = Object("bankContainer", town.transform);
		bank.SetActive(false);
		Set(town, "subViews", new[]
		{
			new TownViewController.TownViewTypeContainer { townViewType = TownViewController.TownViewType.Store, container = store },
			new TownViewController.TownViewTypeContainer { townViewType = TownViewController.TownViewType.Bank, container = bank },
		});
		Set(town, "tableViews", new List<BaseTownTableViewHandler>
		{
			Make<GeneralStoreTableViewHandler>("storeTableView", store.transform),
			Make<BankTableViewHandler>("bankTableView", bank.transform),
		});
	}

	/// <summary>A name input popup's field, wired as the popup prefab wires it: each change and the end of an edit go to the popup.</summary>
	static void NameInput(BaseNameInputPopup popup)
	{
		InputField field = Add<InputField>(Object("nickNameInputField", popup.transform));
		field.onValueChanged.AddPersistentListener(popup.OnInputFieldTextChanged);
		field.onEndEdit.AddVoidPersistentListener(popup.OnChangeNickNameInput);
		Set(popup, "nickNameInputField", field);
	}

	/// <summary>A view that its navigation shows when it pushes it: inactive until then.</summary>
	static T Hidden<T>(T view) where T : Component
	{
		view.gameObject.SetActive(false);
		return view;
	}

	/// <summary>
	/// A battle screen's game mode prefab: a container whose first child holds the view, with its town sign prefab (the
	/// sign's canvas group, on the sign, takes no touches until the view makes the sign pressable).
	/// </summary>
	static GameObject GameModeViewPrefab<TView, TSign>(string name) where TView : BaseGameModeView where TSign : BaseTownSign
	{
		GameObject container = PrefabObject(name);
		Make<TView>(typeof(TView).Name, container.transform, v => Set(v, "townSignPrefab", Prefab<TSign>(name + "TownSign", s =>
			Set(s, "canvasGroup", Add<CanvasGroup>(s.gameObject, g => g.interactable = g.blocksRaycasts = false)))));
		return container;
	}

	/// <summary>A GUI's canvas, as the scene sets it up: its camera, scaler and the scaler's helper.</summary>
	static Canvas UICanvas(GameObject gui)
	{
		Canvas canvas = Add<Canvas>(gui);
		canvas.worldCamera = Add<Camera>(Object(gui.name + " Camera", gui.transform));
		Add<CanvasScaler>(gui);
		Add<CanvasScalerHelper>(gui, h =>
		{
			Set(h, "canvas", canvas);
			Set(h, "canvasScaler", gui.GetComponent<CanvasScaler>());
		});
		Fill(gui.GetComponent<CanvasScalerHelper>());
		return canvas;
	}

	/// <summary>
	/// TeamSelect3D: the team select manager with its camera, and the menu music. The three team member views
	/// (TeamSelectClassView) are left out: each shows its class's model from the board-object asset bundles and
	/// holds the scene's initializer until the model is there, and the bundles (art) are not in the tree.
	/// </summary>
	static void BuildTeamSelect()
	{
		var initializer = Make<SceneInitializer>("SceneInitializer");
		var manager = Make<TeamSelectManager>("TeamSelectManager");
		var music = Make<MainMenuMusicStarter>("MainMenuMusicStarter");
		Activate(initializer, manager, music);
	}
}
