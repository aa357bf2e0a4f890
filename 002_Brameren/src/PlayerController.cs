/*
 * Runs one human player's turn. StartControlling first calls Clear, then subscribes to the
 * player's action changes, the HUD submit and drag events, and the select, drag and hold events of
 * each relevant visual tile. It then maps each responding tile to one allowed PlayerAction. Tile
 * input is routed through those maps to set the current action. UpdateSubmitButton shows whether
 * that action can be submitted. Submitting locks input, finalizes the visualizers and hands the
 * built act, or null, to the callback.
 */
using System;
using System.Collections.Generic;
using Opencoding.CommandHandlerSystem;
using LinqExtensions;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	/// <summary>
	/// The action that tile input is currently feeding; null when nothing is focused, and
	/// submitting then produces a null act.
	/// </summary>
	private PlayerAction currentAction;

	private PlayerObject currentPlayer;

	private MapData mapData;

	private Action<NewSaveableBoardAct> callback;

	/// <summary>
	/// Set on submit, and it stays set until Clear. While set, tile selection, drag and hold are
	/// ignored and the submit button is shown disabled.
	/// </summary>
	private bool locked;

	/// <summary>
	/// Guards BindToVisual and UnBindFromVisual so HUD and drag handlers are added at most once; a
	/// second subscription would run OnPlayerActionSubmit twice per press.
	/// </summary>
	private bool boundToVisual;

	/// <summary>
	/// Maps each tile to the first allowed action, in playerActions order, that claims it; later
	/// actions claiming the same tile are not recorded.
	/// </summary>
	private Dictionary<Tile, PlayerAction> selectResponses;

	private Dictionary<Tile, PlayerAction> dragResponses;

	/// <summary>
	/// The following lists record every visual tile subscribed in StartControlling, so
	/// ClearTileBindings can remove exactly those handlers.
	/// </summary>
	private List<VisualTile> boundSelectResetVisualTiles;

	private List<VisualTile> boundSelectVisualTiles;

	private List<VisualTile> boundDragVisualTiles;

	private List<VisualTile> boundHeldVisualTiles;

	private List<PlayerAction> availableActions;

	/// <summary>
	/// Visualizers of the player's allowed actions, plus any added while previewing another player;
	/// Clear destroys each one through its action.
	/// </summary>
	private Dictionary<PlayerAction, ActionVisualizer> actionVisualizers;

	/// <summary>
	/// Cache of AI action visualizers, filled on the first hold of each AI tile and destroyed in
	/// Clear.
	/// </summary>
	private Dictionary<AIAction, ActionVisualizer> AIActionVisualizers;

	/// <summary>
	/// Static, so the setting is shared by all controllers; it is changed through the
	/// SkipMoveAllowed command.
	/// </summary>
	public static bool isSkipMoveAllowed;

	private HUDViewController HUDViewController
	{
		get
		{
			return SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController;
		}
	}

	private void Awake()
	{
		selectResponses = new Dictionary<Tile, PlayerAction>();
		dragResponses = new Dictionary<Tile, PlayerAction>();
		boundSelectResetVisualTiles = new List<VisualTile>();
		boundSelectVisualTiles = new List<VisualTile>();
		boundDragVisualTiles = new List<VisualTile>();
		boundHeldVisualTiles = new List<VisualTile>();
		actionVisualizers = new Dictionary<PlayerAction, ActionVisualizer>();
		AIActionVisualizers = new Dictionary<AIAction, ActionVisualizer>();
		availableActions = new List<PlayerAction>();
		boundToVisual = false;
		locked = false;
		// Debug commands are registered only in the editor or debug builds; OnDestroy unregisters
		// under the same test.
		if (Application.isEditor || Debug.isDebugBuild)
		{
			CommandHandlers.RegisterCommandHandlers(typeof(PlayerController));
		}
	}

	private void OnDestroy()
	{
		if (Application.isEditor || Debug.isDebugBuild)
		{
			CommandHandlers.UnregisterCommandHandlers(typeof(PlayerController));
		}
	}

	/// <summary>
	/// Undoes everything StartControlling set up. The player's onActionsChanged handler is removed
	/// before currentPlayer is dropped, so the old player can no longer restart control.
	/// </summary>
	public void Clear()
	{
		// The HUD may already be gone, for example during scene teardown, so it is touched only if
		// the GUI manager still exists.
		if (SingleSceneSingleton<IngameGUIManager>.Exists)
		{
			HUDViewController.DisablePlayerControl();
		}
		locked = false;
		currentAction = null;
		ClearTileBindings();
		UnBindFromVisual();
		foreach (KeyValuePair<PlayerAction, ActionVisualizer> actionVisualizer in actionVisualizers)
		{
			actionVisualizer.Key.DestroyVisualizer();
		}
		foreach (KeyValuePair<AIAction, ActionVisualizer> AIActionVisualizer in AIActionVisualizers)
		{
			AIActionVisualizer.Value.Destroy();
		}
		actionVisualizers.Clear();
		AIActionVisualizers.Clear();
		selectResponses.Clear();
		dragResponses.Clear();
		SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.ResetTileColorings();
		SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.ClearAllHighlights();
		if (currentPlayer != null)
		{
			currentPlayer.onActionsChanged -= OnActionsChanged;
		}
		currentPlayer = null;
		callback = null;
	}

	private void BindToVisual()
	{
		if (!boundToVisual)
		{
			HUDViewController.OnPlayerActionSubmit += OnPlayerActionSubmit;
			VisualTile.onDragStarted += OnDragStarted;
			VisualTile.onDragStopped += OnDragStopped;
			boundToVisual = true;
		}
	}

	private void UnBindFromVisual()
	{
		if (boundToVisual)
		{
			HUDViewController.OnPlayerActionSubmit -= OnPlayerActionSubmit;
			VisualTile.onDragStarted -= OnDragStarted;
			VisualTile.onDragStopped -= OnDragStopped;
			boundToVisual = false;
		}
	}

	private void OnDragStarted()
	{
		HUDViewController.DisableActionButtonRaycasting();
	}

	private void OnDragStopped()
	{
		HUDViewController.EnableActionButtonRaycasting();
	}

	/// <summary>
	/// If the player cannot act, the callback receives null at once and nothing is bound, because
	/// Clear has already run.
	/// </summary>
	public void StartControlling(PlayerObject playerObject, MapData mapData, Action<NewSaveableBoardAct> callback)
	{
		Clear();
		if (!playerObject.canAct.GetValue())
		{
			Debug.Log("PlayerController:StartControlling: playerObject.canAct == false! Returning NULL act");
			callback(null);
			return;
		}
		this.mapData = mapData;
		this.callback = callback;
		HUDViewController.EnablePlayerControl(playerObject);
		currentPlayer = playerObject;
		currentPlayer.onActionsChanged += OnActionsChanged;
		BindToVisual();
		MapVisualizer mapVisualizer = SingleSceneSingleton<BoardManager>.Instance.mapVisualizer;
		mapVisualizer.HighlightAllSpecials();
		// Tiles under other players and AI objects get hold handlers only, which preview their
		// actions without making them selectable.
		foreach (PlayerObject otherPlayer in mapData.playerObjects)
		{
			if (otherPlayer != playerObject)
			{
				VisualTile visualTile = VisualTile.GetVisualTile(otherPlayer.currentPosition.GetValue());
				visualTile.onTileHeld += OnTileHeld;
				visualTile.onTileReleased += OnTileReleased;
				boundHeldVisualTiles.Add(visualTile);
			}
		}
		foreach (AIControllingObject aiObject in mapData.aiObjects)
		{
			VisualTile aiVisualTile = VisualTile.GetVisualTile(aiObject.currentPosition.GetValue());
			aiVisualTile.onTileHeld += OnTileHeld;
			aiVisualTile.onTileReleased += OnTileReleased;
			boundHeldVisualTiles.Add(aiVisualTile);
		}
		// Each allowed action gets its visualizer and a Reset before its responding tiles are
		// read. Actions with no responding tiles still keep their visualizer but stay out of the
		// response maps. Example: A answers tiles t1 and t2, and B answers t2 and t3; this gives
		// t1→A, t2→A and t3→B.
		foreach (PlayerAction playerAction in playerObject.playerActions)
		{
			if (!playerAction.AllowAction())
			{
				continue;
			}
			playerAction.InstantiateActionVisualizer();
			ActionVisualizer actionVisualizer = playerAction.actionVisualizer;
			if (actionVisualizer != null)
			{
				actionVisualizers.Add(playerAction, actionVisualizer);
			}
			playerAction.Reset();
			List<Tile> selectRespondingTiles = playerAction.GetSelectRespondingTiles(this.mapData);
			List<Tile> dragRespondingTiles = playerAction.GetDragRespondingTiles(this.mapData);
			playerAction.SetInitialSelection();
			if (selectRespondingTiles.Count + dragRespondingTiles.Count != 0)
			{
				availableActions.Add(playerAction);
				foreach (Tile selectTile in selectRespondingTiles)
				{
					if (!selectResponses.ContainsKey(selectTile))
					{
						selectResponses.Add(selectTile, playerAction);
					}
				}
				foreach (Tile dragTile in dragRespondingTiles)
				{
					if (!dragResponses.ContainsKey(dragTile))
					{
						dragResponses.Add(dragTile, playerAction);
					}
				}
			}
		}
		// With exactly one visualized action, it is focused at once so the player can act without
		// picking it.
		if (actionVisualizers.Count == 1)
		{
			SetCurrentAction(actionVisualizers.Keys.ToListSafe()[0]);
		}
		List<Tile> selectTiles = selectResponses.Keys.ToListSafe();
		List<Tile> dragTiles = dragResponses.Keys.ToListSafe();
		foreach (Tile selectTile in selectTiles)
		{
			VisualTile selectVisualTile = mapVisualizer.GetVisualTile(selectTile);
			selectVisualTile.onTileSelected += OnTileSelected;
			boundSelectVisualTiles.Add(selectVisualTile);
		}
		foreach (Tile dragTile in dragTiles)
		{
			VisualTile dragVisualTile = mapVisualizer.GetVisualTile(dragTile);
			dragVisualTile.onTileDragged += OnTileDragged;
			boundDragVisualTiles.Add(dragVisualTile);
		}
		// Every tile that is not a select tile falls back to OnTileSelectedReset, so tapping
		// elsewhere drops focus.
		foreach (Tile tile in mapData.tiles.Values)
		{
			if (!selectTiles.Contains(tile))
			{
				VisualTile resetVisualTile = mapVisualizer.GetVisualTile(tile);
				resetVisualTile.onTileSelected += OnTileSelectedReset;
				boundSelectResetVisualTiles.Add(resetVisualTile);
			}
		}
		mapVisualizer.ShowPlayerIndicator(playerObject);
		UpdateSubmitButton();
	}

	/// <summary>
	/// Returns false with boardAct null when nothing is focused, when the action disallows submit,
	/// or when it yields no act.
	/// </summary>
	public bool TryGetSubmittableAction(out NewSaveableBoardAct boardAct)
	{
		if (currentAction == null)
		{
			boardAct = null;
			return false;
		}
		boardAct = ((currentAction != null && currentAction.AllowSubmit()) ? currentAction.GetBoardAct() : null);
		if (boardAct == null)
		{
			return false;
		}
		return true;
	}

	private void OnPlayerActionSubmit()
	{
		HUDViewController.SetNoActionText("hud_noaction_ready");
		if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_ConfirmAction())
		{
			Singleton<TutorialStepMessenger>.Instance.NextStep();
		}
		// The act is built before locking. It is null when nothing is focused or submittable,
		// which the callback receives as a skipped move.
		NewSaveableBoardAct newSaveableBoardAct = ((currentAction != null && currentAction.AllowSubmit()) ? currentAction.GetBoardAct() : null);
		// Lock is set before UpdateSubmitButton so the button is redrawn disabled.
		locked = true;
		SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.ResetTileColorings();
		foreach (PlayerAction playerAction in currentPlayer.playerActions)
		{
			if (!(playerAction.actionVisualizer == null))
			{
				playerAction.actionVisualizer.FinalizeAction();
			}
		}
		UpdateSubmitButton();
		callback(newSaveableBoardAct);
	}

	/// <summary>
	/// The arguments are read from the fields before StartControlling's Clear nulls them, so the
	/// same map and callback carry over. Clear also removes this handler before it is added again,
	/// so it never doubles.
	/// </summary>
	private void OnActionsChanged(PlayerObject playerObject)
	{
		StartControlling(playerObject, mapData, callback);
	}

	/// <summary>
	/// Cases are checked in order: locked gives a disabled button; no visualized actions gives an
	/// enabled skip; a submittable current action is shown at its target with its icon; then the
	/// skip flag decides. Example: actions exist, none is focused and skip is off, so the button is
	/// disabled at the player's tile.
	/// </summary>
	public void UpdateSubmitButton()
	{
		if (currentPlayer == null)
		{
			return;
		}
		if (locked)
		{
			HUDViewController.UpdateSubmitButton(false, currentPlayer.currentPosition.GetValue(), ActionIconType.None);
			return;
		}
		if (actionVisualizers.Count == 0)
		{
			HUDViewController.UpdateSubmitButton(true, currentPlayer.currentPosition.GetValue(), ActionIconType.Skip);
			return;
		}
		bool canSubmit = (currentAction != null && !locked) ? currentAction.AllowSubmit() : false;
		if (currentAction != null && canSubmit)
		{
			HUDViewController.UpdateSubmitButton(true, currentAction.GetMainTargetedTile(), currentAction.GetActionIconType());
		}
		else if (isSkipMoveAllowed && currentPlayer != null)
		{
			HUDViewController.UpdateSubmitButton(true, currentPlayer.currentPosition.GetValue(), ActionIconType.Skip);
		}
		else
		{
			HUDViewController.UpdateSubmitButton(false, currentPlayer.currentPosition.GetValue(), ActionIconType.None);
		}
	}

	/// <summary>
	/// Lists are emptied after unsubscribing, so a second call leaves the tiles untouched.
	/// </summary>
	private void ClearTileBindings()
	{
		foreach (VisualTile boundSelectResetVisualTile in boundSelectResetVisualTiles)
		{
			boundSelectResetVisualTile.onTileSelected -= OnTileSelectedReset;
		}
		foreach (VisualTile boundSelectVisualTile in boundSelectVisualTiles)
		{
			boundSelectVisualTile.onTileSelected -= OnTileSelected;
		}
		foreach (VisualTile boundDragVisualTile in boundDragVisualTiles)
		{
			boundDragVisualTile.onTileDragged -= OnTileDragged;
		}
		foreach (VisualTile boundHeldVisualTile in boundHeldVisualTiles)
		{
			boundHeldVisualTile.onTileHeld -= OnTileHeld;
			boundHeldVisualTile.onTileReleased -= OnTileReleased;
		}
		MapVisualizer mapVisualizer = SingleSceneSingleton<BoardManager>.Instance.mapVisualizer;
		mapVisualizer.ClearPlayerIndicator();
		boundSelectResetVisualTiles.Clear();
		boundSelectVisualTiles.Clear();
		boundHeldVisualTiles.Clear();
		boundDragVisualTiles.Clear();
	}

	/// <summary>
	/// Re-selecting the focused action does nothing, so its in-progress selection survives. A new
	/// action is reset, gets focus and unfocuses the others. Each visualized action then gets its
	/// initial selection again.
	/// </summary>
	private void SetCurrentAction(PlayerAction playerAction)
	{
		if (currentAction != playerAction)
		{
			currentAction = playerAction;
			currentAction.Reset();
			foreach (PlayerAction action in currentPlayer.playerActions)
			{
				if (action.actionVisualizer == null)
				{
					continue;
				}
				if (action == playerAction)
				{
					action.actionVisualizer.SetVisualState(VisualState.Focussed);
				}
				else
				{
					action.actionVisualizer.SetVisualState(VisualState.Unfocussed);
				}
				action.SetInitialSelection();
			}
		}
	}

	private void ClearCurrentAction()
	{
		foreach (KeyValuePair<PlayerAction, ActionVisualizer> actionVisualizer in actionVisualizers)
		{
			actionVisualizer.Value.SetVisualState(VisualState.NothingFocussed);
		}
		currentAction = null;
	}

	/// <summary>
	/// If a player stands on the held tile, their allowed actions are visualized over the current
	/// ones and added to actionVisualizers so Clear can destroy them. Otherwise the AI object's
	/// visualizer is fetched or built once and then shown.
	/// </summary>
	private void OnTileHeld(VisualTile visualTile)
	{
		if (locked)
		{
			return;
		}
		MapVisualizer mapVisualizer = SingleSceneSingleton<BoardManager>.Instance.mapVisualizer;
		PlayerObject playerObject = mapData.playerObjects.Find((PlayerObject i) => i.currentPosition.GetValue() == visualTile.tile);
		if (playerObject != null)
		{
			foreach (ActionVisualizer visualizer in actionVisualizers.Values)
			{
				visualizer.Disable();
			}
			mapVisualizer.ResetTileColorings();
			mapVisualizer.HighlightResetableSpecials();
			foreach (PlayerAction playerAction in playerObject.playerActions)
			{
				if (!playerAction.AllowAction())
				{
					continue;
				}
				playerAction.InstantiateActionVisualizer();
				ActionVisualizer actionVisualizer = playerAction.actionVisualizer;
				if (actionVisualizer != null && !actionVisualizers.ContainsValue(actionVisualizer))
				{
					actionVisualizers.Add(playerAction, actionVisualizer);
				}
				playerAction.Reset();
				playerAction.GetSelectRespondingTiles(mapData);
				playerAction.GetDragRespondingTiles(mapData);
				playerAction.SetInitialSelection();
			}
			return;
		}
		AIControllingObject aIControllingObject = mapData.aiObjects.Find((AIControllingObject i) => i.currentPosition.GetValue() == visualTile.tile);
		if (aIControllingObject.aiAction == null)
		{
			return;
		}
		if (!AIActionVisualizers.TryGetValue(aIControllingObject.aiAction, out var aiVisualizer))
		{
			if (!aIControllingObject.aiAction.TryGetActionVisualizer(out aiVisualizer))
			{
				return;
			}
			AIActionVisualizers.Add(aIControllingObject.aiAction, aiVisualizer);
			foreach (ActionVisualizer visualizer in actionVisualizers.Values)
			{
				visualizer.Disable();
			}
			mapVisualizer.ResetTileColorings();
			mapVisualizer.HighlightResetableSpecials();
			// A newly created AI visualizer is disabled before being enabled, so it starts from
			// the disabled state.
			aiVisualizer.Disable();
			aiVisualizer.Enable();
			return;
		}
		foreach (ActionVisualizer visualizer in actionVisualizers.Values)
		{
			visualizer.Disable();
		}
		mapVisualizer.ResetTileColorings();
		mapVisualizer.HighlightResetableSpecials();
		aiVisualizer.Enable();
	}

	/// <summary>
	/// Not gated by lock: hides every preview, restores colouring and re-enables the current
	/// player's allowed visualizers.
	/// </summary>
	private void OnTileReleased(VisualTile visualTile)
	{
		foreach (ActionVisualizer visualizer in actionVisualizers.Values)
		{
			visualizer.Disable();
		}
		foreach (ActionVisualizer aiVisualizer in AIActionVisualizers.Values)
		{
			aiVisualizer.Disable();
		}
		MapVisualizer mapVisualizer = SingleSceneSingleton<BoardManager>.Instance.mapVisualizer;
		mapVisualizer.ResetTileColorings();
		mapVisualizer.HighlightResetableSpecials();
		foreach (PlayerAction playerAction in currentPlayer.playerActions)
		{
			if (playerAction.AllowAction())
			{
				ActionVisualizer actionVisualizer = playerAction.actionVisualizer;
				if (actionVisualizer != null)
				{
					actionVisualizer.Enable();
				}
			}
		}
	}

	/// <summary>
	/// Ignored while locked or while a tutorial step disables actions. It drops focus, shows each
	/// visualizer's special highlight, raises the OutOfAmmo UI event and refreshes the button.
	/// </summary>
	public void OnTileSelectedReset(VisualTile visualTile)
	{
		if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_DisableAction() || locked)
		{
			return;
		}
		ClearCurrentAction();
		foreach (PlayerAction playerAction in currentPlayer.playerActions)
		{
			if (!(playerAction.actionVisualizer == null))
			{
				playerAction.actionVisualizer.ShowSpecialHighlight();
			}
		}
		currentPlayer.TriggerUIEvent(UIEventType.OutOfAmmo);
		UpdateSubmitButton();
	}

	private void OnTileSelected(VisualTile visualTile)
	{
		if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_DisableAction() || locked)
		{
			return;
		}
		// The lookup cannot miss, because only tiles that are keys of selectResponses were given
		// this handler.
		PlayerAction playerAction = selectResponses[visualTile.tile];
		// Focus is set first, so a newly chosen action is reset before it receives the tile.
		SetCurrentAction(playerAction);
		playerAction.RespondSelect(visualTile.tile);
		// Actions that do not keep focus are dropped right after responding, so the next tap
		// starts from no focus.
		if (!playerAction.KeepFocus())
		{
			ClearCurrentAction();
		}
		MapVisualizer mapVisualizer = SingleSceneSingleton<BoardManager>.Instance.mapVisualizer;
		mapVisualizer.ClearPlayerIndicator();
		UpdateSubmitButton();
	}

	private void OnTileDragged(VisualTile fromVisualTile, VisualTile toVisualTile)
	{
		if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_DisableAction() || locked)
		{
			return;
		}
		// The drag is routed by its destination tile, since only tiles in dragResponses were given
		// this handler.
		PlayerAction playerAction = dragResponses[toVisualTile.tile];
		SetCurrentAction(playerAction);
		playerAction.RespondDrag(fromVisualTile.tile, toVisualTile.tile);
		if (!playerAction.KeepFocus())
		{
			ClearCurrentAction();
		}
		MapVisualizer mapVisualizer = SingleSceneSingleton<BoardManager>.Instance.mapVisualizer;
		mapVisualizer.ClearPlayerIndicator();
		UpdateSubmitButton();
	}

	private void Update()
	{
		if (!(currentPlayer == null))
		{
		}
	}

	/// <summary>
	/// A debug command that changes the static flag and redraws the submit button through the board
	/// manager.
	/// </summary>
	[CommandHandler]
	private static void SkipMoveAllowed(bool enabled)
	{
		isSkipMoveAllowed = enabled;
		SingleSceneSingleton<BoardManager>.Instance.UpdateSubmitButton();
	}
}
