// The start's scene builders for the Menu template: GUI_Menu (the menu GUI: navigation, the swipeable main screens
// and the view controllers) and TeamSelect3D (the team's 3D view and the menu music).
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
	/// main swipe controller over the five main screens (MenuSegment order: casino, team select, play, crew, more)
	/// and the other view controllers; the objects found by reference ("MatchMakingSearchUI",
	/// "TTSELECT_AnimateToPosition").
	/// </summary>
	static void BuildMenu()
	{
		var initializer = Make<SceneInitializer>("SceneInitializer");
		var searchUI = Make<SceneObjectReference>("MatchMakingSearchUI", null, r => Set(r, "referenceName", "MatchMakingSearchUI"));
		var townTierAnchor = Make<SceneObjectReference>("TTSELECT_AnimateToPosition", null, r => Set(r, "referenceName", "TTSELECT_AnimateToPosition"));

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

		var swipe = Add<SwipeController>(Object("MainSwipeController", gui.transform), s =>
		{
			Set(s, "canvas", canvas);
			Set(s, "canvasCamera", canvas.worldCamera);
		});
		var screens = new List<TSViewController>
		{
			Screen<CasinoViewController>(swipe, "Casino"),
			Screen<TeamSelectViewController>(swipe, "TeamSelect"),
			Screen<BattleViewController>(swipe, "Play"),
			Screen<GangViewController>(swipe, "Crew"),
			Screen<TownViewController>(swipe, "More"),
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
			Set(m, "mainSwipeController", swipe);
			Set(m, "sceneInitializer", initializer);
		});
		Fill(gui.GetComponent<MenuGUIManager>());
		Activate(initializer, searchUI, townTierAnchor, gui.transform);
	}

	/// <summary>
	/// A main screen of the swipe controller: its view controller, on its own canvas, on a screen object the
	/// controller lays out.
	/// </summary>
	static T Screen<T>(SwipeController swipe, string name) where T : TSViewController
	{
		GameObject screen = Object(name + "Screen", swipe.transform);
		T view = Make<T>(typeof(T).Name, screen.transform);
		Add<Canvas>(view.gameObject);
		((RectTransform)screen.transform).sizeDelta = ((RectTransform)view.transform).sizeDelta = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
		return view;
	}

	/// <summary>A battle screen's game mode prefab: a container whose first child holds the view, with its town sign prefab.</summary>
	static GameObject GameModeViewPrefab<TView, TSign>(string name) where TView : BaseGameModeView where TSign : BaseTownSign
	{
		GameObject container = PrefabObject(name);
		Make<TView>(typeof(TView).Name, container.transform, v => Set(v, "townSignPrefab", Prefab<TSign>(name + "TownSign")));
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
