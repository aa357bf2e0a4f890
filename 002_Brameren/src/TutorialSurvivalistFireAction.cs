/*
 * Handles the tutorial Survivalist's shot, both as an AI decision and as a player's tile
 * selection. The AI first plays a scripted tutorial shot meant for this player, then shoots a
 * random player in range, then picks a tile players may move to, weighted. Selection keeps
 * targetingTiles as an ordered list of at most maxTargets entries. secondairyTiles may hold a tile
 * more than once, and a tile stays highlighted while any entry for it remains. GetBoardAct shoots
 * the first listed target, so AllowSubmit has to pass first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LinqExtensions;

/// <summary>
/// Action for tutorial Survivalist. 
/// The Survivalist follows scripted tutorial shots first, prefers to target players in range, otherwise shoots at a tile a player may move to
/// </summary>
public class TutorialSurvivalistFireAction : PlayerAction
{
	private int maxTargets;
	private List<Tile> targetingTiles;
	private List<Tile> secondairyTiles;

	public TutorialSurvivalistFireAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction)
	{
		targetingTiles = new List<Tile>();
		secondairyTiles = new List<Tile>();
		maxTargets = playerObject.target;
	}

	public override bool TryGetAIActSub(out AIAct aiAct)
	{
		ShootActionData shootActionData;
		if (TutorialStepMessenger.Instance.TryGetStepInfo_GetShootActionData(out shootActionData))
		{
			// The scripted shot is used only when the step names this player, and NextStep
			// advances the tutorial so the same step is not replayed.
			if (shootActionData.nickName == playerObject.playerData.nickName)
			{
				Tile tile = mapData.GetTile(shootActionData.tileLocation);
				aiAct = new AIAct()
				{
					boardAct = new SaveableSurvivalistShootAct(playerObject, tile),
					prioritize = true
				};

				TutorialStepMessenger.Instance.NextStep();

				return true;
			}
		}

		// Prioritize shooting at players, otherwise at tiles players may move to
		List<Tile> mainTargetableTiles = GetMainTargetableTiles();
		List<Tile> playerPositions = mapData.GetGuaranteedPlayerPositions(playerObject);
		// Any player position that is also targetable is shot with prioritize set.
		List<Tile> playerPositionsInRange = mainTargetableTiles.IntersectSafeList(playerPositions);

		// 1. Prioritize attacking playres
		if (playerPositionsInRange.Count > 0)
		{
			Tile tile = playerPositionsInRange[BPRandom.Next(playerPositionsInRange.Count)]; // Choose random

			aiAct = new AIAct()
			{
				boardAct = new SaveableSurvivalistShootAct(playerObject, tile),
				prioritize = true
			};

			return true;
		}

		// 2. Shoot at a tile players may move to
		WeightedDoubleRandomizer<Tile> randomizer = new WeightedDoubleRandomizer<Tile>();

		Dictionary<Tile, double> moveTiles = mapData.GetPlayerMoveTiles(playerObject);
		foreach (KeyValuePair<Tile, double> pair in moveTiles)
		{
			// Weights come from GetPlayerMoveTiles, and tiles out of range are dropped. If none
			// remain, the method returns false with an empty AIAct.
			if (!mainTargetableTiles.Contains(pair.Key)) { continue; } // Tile is not targetable

			randomizer.AddElement(pair.Key, pair.Value);
		}

		// There is no tile where i can shoot at 
		if (randomizer.GetElementCount() == 0)
		{
			aiAct = new AIAct();
			return false;
		}

		Tile shootTile = randomizer.GetRandomElement();

		aiAct = new AIAct()
		{
			boardAct = new SaveableSurvivalistShootAct(playerObject, shootTile),
			prioritize = false
		};

		return true;
	}

	public override List<Tile> GetSelectRespondingTiles(MapData mapData)
	{
		return GetMainTargetableTiles();
	}

	public override Tile GetMainTargetedTile()
	{
		// With no target chosen, focus falls back to the player's own current tile.
		if (targetingTiles.Count == 0) { return playerObject.currentPosition.GetValue(); }

		return targetingTiles[targetingTiles.Count - 1];
	}

	private void RemoveTargetingTiles(List<Tile> tiles)
	{
		foreach (Tile tile in tiles)
		{
			RemoveTargetingTile(tile);
		}
	}

	private void RemoveTargetingTile(Tile tile)
	{
		// Removes one entry only; the highlight is cleared once the tile has no entries left. A
		// tile added twice needs two removals to unselect.
		secondairyTiles.Remove(tile);

		if (secondairyTiles.Contains(tile)) { return; }

		actionVisualizer.UnSelectTile(tile);
	}

	private void AddTargetingTiles(List<Tile> tiles)
	{
		foreach (Tile tile in tiles)
		{
			AddTargetingTile(tile);
		}
	}

	private void AddTargetingTile(Tile tile)
	{
		// Only the first entry highlights the tile; later entries just add to its count.
		if (!secondairyTiles.Contains(tile))
		{
			actionVisualizer.SelectTile(tile);
		}

		secondairyTiles.Add(tile);
	}

	// Target one tile for this action
	public override void RespondSelect(Tile tile)
	{
		// Tapping a selected tile unselects it. Tapping a new tile appends it and, once past
		// maxTargets, drops the oldest: with maxTargets 1, selecting A then B leaves only B.
		int index = targetingTiles.FindIndex(i => i == tile);
		// Unselect tile
		if (index >= 0)
		{
			targetingTiles.RemoveAt(index);

			RemoveTargetingTile(tile);
		}
		// Select tile
		else
		{
			targetingTiles.Add(tile);
			AddTargetingTile(tile);

			if (targetingTiles.Count > maxTargets)
			{
				Tile firstTargetedTile = targetingTiles[0];

				targetingTiles.Remove(firstTargetedTile);
				RemoveTargetingTile(firstTargetedTile);
			}
		}
	}


	private List<Tile> GetSurroundingTiles(Tile mainTile)
	{
		return new List<Tile>(mainTile.neighboringTiles);
	}

	public override void Reset()
	{
		targetingTiles.Clear();
		secondairyTiles.Clear();
	}

	public override void SetInitialSelection()
	{
		// Set selection
		actionVisualizer.SetSelectableTiles(mapData, GetMainTargetableTiles());
	}

	public override NewSaveableBoardAct GetBoardAct()
	{
		// Needs at least one target, which AllowSubmit checks.
		return new SaveableSurvivalistShootAct(playerObject, targetingTiles[0]);
	}

	public override bool KeepFocus()
	{
		if (targetingTiles.Count == 0) { return false; }

		return true;
	}

	public override List<Tile> GetUnsafeTiles(MapData mapData, PlayerObject playerObject)
	{
		return GetMainTargetableTiles();
	}

	public override bool AllowAction()
	{
		// An ammo value of zero disables the action.
		if (playerObject.ammo.GetValue() == 0) { return false; }

		return true;
	}

	public override bool AllowSubmit()
	{
		if (targetingTiles.Count == 0) { return false; }

		return true;
	}

	public override ActionIconType GetActionIconType()
	{
		return ActionIconType.Shoot;
	}
}
