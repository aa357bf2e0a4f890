// The start's scene builders for the Game and Tutorial templates: the match scene (board, simulation and its phases,
// map loading and visuals, player input), GUI_Ingame (the in-match GUI) and a scene per map ("<map>Final").
using System;
using System.Collections.Generic;
using FENRIREX;
using GalraTix;
using UnityEngine;
using static SceneKit;

public static partial class Program
{
	/// <summary>The most players a match seats (the HUD has a place for each).</summary>
	const int Seats = 4;

	static void RegisterGameScenes()
	{
		// The gear slot art: a slot setting per slot shape.
		AssetContent[typeof(GearSelectViewSettings)] = asset =>
		{
			var settings = new List<GearSelectViewSetting>();
			foreach (GearSelectViewType type in Enum.GetValues(typeof(GearSelectViewType)))
				settings.Add(new GearSelectViewSetting { type = type, size = 100f });
			Set(asset, "viewSettings", settings);
		};
		// The emotes' buttons (the list of emotes and their art are not in the tree: four), in their view, which the HUD
		// shows in place of the player's view, where the button that shows them sits.
		IndexedHandlers["HUDEmotesView.OnPressEmote"] = 4;
		HandlerPlaces["HUDViewController.OnPressEmotesShow"] = "playerViewContainer";
		HandlerPlaces["HUDViewController.OnPressEmotesHide"] = "emotesViewContainer";
		Register("Game", () => BuildMatch(game, false));
		Register("Tutorial", () => BuildMatch(tutorial, true));
		Register("GUI_Ingame", BuildIngameGui);
		foreach (MapIdentifier map in Enum.GetValues(typeof(MapIdentifier)))
		{
			if (map != MapIdentifier.None)
				Register(map + "Final", BuildMap);
		}
	}

	/// <summary>
	/// The match scene: BoardManager with the map loader, visualizer (the one the scene's visual objects refer to) and
	/// player controller, the visual referencers (the bomber's move visualizer is the mine-laying one),
	/// and GameSimulation with its phases in the order the code's constraints allow (the scene initializer completes
	/// after the spawn phase, before the phase that waits for the switch to finish; the victory check jumps back to
	/// the new turn; the tutorial's phases sync no acts: its one player's act goes straight to the calculation).
	/// </summary>
	static void BuildMatch(SceneGroupTemplate template, bool isTutorial)
	{
		var initializer = Make<SceneInitializer>("SceneInitializer");
		var mapSceneLoader = Make<MapSceneLoader>("MapSceneLoader");
		var mapVisualizer = Shared(Make<MapVisualizer>("MapVisualizer", null, v =>
		{
			Set(v, "sceneName", template.ActiveScene);
			Set(v, "tilePrefab", TilePrefab());
		}));
		var playerController = Make<PlayerController>("PlayerController");
		var board = Make<BoardManager>("BoardManager", null, b =>
		{
			b.mapVisualizer = mapVisualizer;
			Set(b, "mapSceneLoader", mapSceneLoader);
			Set(b, "playerController", playerController);
		});
		var referencers = new Component[]
		{
			ActionVisuals(),
			Make<BorderCreator>("BorderCreator", null, c => Set(c, "borderPrefab", BorderPrefab())),
			Make<ConfirmIconReferencer>("ConfirmIconReferencer"),
			Make<BannerReferencer>("BannerReferencer"),
			Make<FlyOffReferencer>("FlyOffReferencer"),
			Make<ParticleSystemReferencer>("ParticleSystemReferencer"),
		};

		GameObject simulationObject = Object("GameSimulation");
		var phases = new List<Phase>();
		T AddPhase<T>(Action<T> set = null) where T : Phase
		{
			T phase = Make<T>(typeof(T).Name, simulationObject.transform, set);
			phases.Add(phase);
			return phase;
		}
		int completeInitializerAt;
		if (!isTutorial)
		{
			AddPhase<GenerateMapPhase>(p => { Set(p, "mapSceneLoader", mapSceneLoader); Set(p, "mapVisualizer", mapVisualizer); });
			AddPhase<InitialSpawnPhase>();
			completeInitializerAt = phases.Count - 1;
			AddPhase<WaitForScenePhase>(p => Set(p, "waitingTemplate", template));
			// ZoomCameraPhase (the map camera's opening move over the players' pieces) is left out: it hides and shows
			// the pieces' visuals, which are art from the board-object asset bundles, not in the tree.
			AddPhase<CountdownPhase>();
			AddPhase<StartRoundPhase>();
			var newTurn = AddPhase<StartTurnPhase>();
			AddPhase<ActionPhase>();
			AddPhase<SyncActionsPhase>();
			AddPhase<CalculationPhase>();
			AddPhase<SyncCalculationResultPhase>();
			AddPhase<ResolvePhase>();
			AddPhase<HandleReconnectedPlayersPhase>();
			AddPhase<EndTurnPhase>();
			AddPhase<CheckEndOfTurnGameVictoryPhase>(p => Set(p, "jumpToNewTurnPhase", newTurn));
			AddPhase<EndGamePhase>();
		}
		else
		{
			AddPhase<GenerateMapPhase>(p => { Set(p, "mapSceneLoader", mapSceneLoader); Set(p, "mapVisualizer", mapVisualizer); });
			AddPhase<InitialSpawnPhase_Tutorial_PreWaitForScene>();
			completeInitializerAt = phases.Count - 1;
			AddPhase<WaitForScenePhase_Tutorial>(p => Set(p, "waitingTemplate", template));
			AddPhase<InitialSpawnPhase_Tutorial_PostWaitForScene>();
			AddPhase<StartRoundPhase>();
			var newTurn = AddPhase<StartTurnPhase>();
			AddPhase<ActionPhase_Tutorial>();
			AddPhase<CalculationPhase_Tutorial>();
			AddPhase<ResolvePhase_Tutorial>();
			AddPhase<CheckEndOfTurnGameVictoryPhase>(p => Set(p, "jumpToNewTurnPhase", newTurn));
			AddPhase<EndGamePhase_Tutorial>();
		}
		var simulation = Add<GameSimulation>(simulationObject, s =>
		{
			Set(s, "phases", phases.ToArray());
			Set(s, "phaseIndexToCompleteInitializer", completeInitializerAt);
		});

		var roots = new List<Component> { initializer, mapSceneLoader, mapVisualizer, playerController };
		roots.AddRange(referencers);
		roots.Add(simulation);
		roots.Add(board);
		if (isTutorial)
			roots.Add(TutorialSteps());
		Activate(roots.ToArray());
	}

	/// <summary>The action visualizers, which a player's piece takes as it is made (the bomber's move visualizer is the mine-laying one).</summary>
	static ActionVisualReferencer ActionVisuals()
	{
		return Make<ActionVisualReferencer>("ActionVisualReferencer", null, r => Set(r, "moveLayMineAction", Make<MineLayingActionVisualizer>("moveLayMineAction", r.transform)));
	}

	/// <summary>
	/// The board's tile prefab: the tile with its sprite (a hex one unit wide: the board spaces the tiles by the
	/// sprite's width) and, on a child on the tile layer, the collider that the board's touch raycast hits, with the
	/// VisualTileCollider that names the tile it belongs to.
	/// </summary>
	static VisualTile TilePrefab()
	{
		var tile = Prefab<VisualTile>("tilePrefab");
		tile.SpriteRenderer.sprite = Sprite.Create(null, new Rect(0f, 0f, 100f, 115.47f), new Vector2(0.5f, 0.5f));
		GameObject collider = Object("collider", tile.transform);
		collider.layer = ObverenHash.LAYER_TILES;
		Add<BoxCollider>(collider, b => b.size = tile.SpriteRenderer.bounds.size);
		Add<VisualTileCollider>(collider, c => Set(c, "owner", tile));
		return tile;
	}

	/// <summary>
	/// The board's border prefab: its mesh filter and renderer sit on the border's own object, where the first-kill
	/// border fader (BorderFaderEffectPiece) reads the renderer of each copy.
	/// </summary>
	static Border BorderPrefab()
	{
		return Prefab<Border>("borderPrefab", b =>
		{
			b.MeshFilter = Add<MeshFilter>(b.gameObject);
			b.MeshRenderer = Add<MeshRenderer>(b.gameObject);
		});
	}

	/// <summary>
	/// GUI_Ingame: IngameGUIManager on its canvas, with the root navigation (its root view pushes the HUD, which has a
	/// turn indicator per seat, a stats view per opponent, the emotes, places for the two classes a player can spawn
	/// next and the submit button of the player's act) and
	/// the sub navigation (pause and results), the emote handler and the countdown.
	/// </summary>
	static void BuildIngameGui()
	{
		var initializer = Make<SceneInitializer>("SceneInitializer");
		GameObject gui = Object("IngameGUIManager");
		Canvas canvas = UICanvas(gui);
		var raycaster = Add<TSGraphicRaycaster>(gui);
		var rootNav = Make<TSNavigationController>("RootNavigation", gui.transform, n =>
		{
			Set(n, "canvas", canvas);
			Set(n, "graphicRayCaster", raycaster);
		}, "rootViewController");
		var hud = Make<HUDViewController>("HUDViewController", rootNav.transform, h =>
		{
			Set(h, "turnActionIndicator", Make<TurnActionIndicator>("turnActionIndicator", h.transform, t => Sized(t, "indicators", Seats)));
			// The choice of the next class: its canvas group (on the view) hides it and keeps touches off until it shows.
			Set(h, "playerChooseNextClassView", Make<PlayerChooseNextClassView>("playerChooseNextClassView", h.transform, v =>
			{
				Sized(v, "classCellParents", 2);
				Set(v, "canvasGroup", Add<CanvasGroup>(v.gameObject, g =>
				{
					g.alpha = 0f;
					g.interactable = g.blocksRaycasts = false;
				}));
			}));
			Sized(h, "opponentStatsViews", Seats - 1);
			Set(h, "emotesViewContainer", Make<HUDEmotesView>("emotesViewContainer", h.transform, e => Set(e, "hudViewController", h)).gameObject);
			// The submit button over the chosen tile: its canvas group (on the view) shows it and lets it take touches.
			Set(h, "playerControllerView", Make<PlayerControllerView>("playerControllerView", h.transform, v =>
			{
				Set(v, "canvasGroup", Add<CanvasGroup>(v.gameObject));
				Set(v, "submitActionButton", Button("submitActionButton", v.transform, v.OnSubmitActionPressed));
			}));
		});
		hud.gameObject.SetActive(false);
		var rootView = Make<RootViewController>("RootViewController", rootNav.transform, v => Set(v, "defaultNextViewController", hud));
		rootNav.rootViewController = rootView;
		var subNav = Make<TSNavigationController>("SubNavigation", gui.transform, n =>
		{
			Set(n, "canvas", canvas);
			Set(n, "graphicRayCaster", raycaster);
		}, "rootViewController");
		var results = Make<ResultsViewController>("ResultsViewController", subNav.transform);
		results.gameObject.SetActive(false);
		Add<IngameGUIManager>(gui, m =>
		{
			Set(m, "rootNavController", rootNav);
			Set(m, "subNavController", subNav);
			Set(m, "rootViewController", rootView);
			Set(m, "hudViewController", hud);
			Set(m, "resultsVC", results);
			Set(m, "resultsMatchEndView", results.resultsMatchEndView);
			Set(m, "graphicsRaycaster", raycaster);
		});
		Fill(gui.GetComponent<IngameGUIManager>());
		var emotes = Make<EmoteHandler>("EmoteHandler");
		var countdown = Make<CountdownShower>("CountdownShower");
		Activate(initializer, gui.transform, emotes, countdown);
	}

	/// <summary>
	/// A map's scene: the map art is missing; its camera (facing the board, which lies around the origin) registers as
	/// the main map camera, with its transition (an effects group with nothing to play, which takes no touches).
	/// </summary>
	static void BuildMap()
	{
		var camera = Make<Camera>("Main Camera", null, c => c.transform.position = new Vector3(0f, 0f, -20f));
		Add<TSEffectsGroupNormal>(camera.gameObject);
		Fill(camera.GetComponent<TSEffectsGroupNormal>());
		Add<CanvasGroup>(camera.gameObject).blocksRaycasts = false;
		Add<MapCameraSetter>(camera.gameObject);
		Activate(camera);
	}
}
