/*
 * Builds a move for the player as a chain of tiles, either from drags and taps or, on AI turns,
 * from a weighted random choice, and wraps it with a mine flag in a SaveableBomberMoveAct.
 * TilesInRange expands the shallowest entry first at a cost of 1 per step and skips blocking
 * neighbours. SetInitialSelection seeds targetedTiles with the current tile, HandleDrag trims and
 * extends it, and GetBoardAct and AllowSubmit read it. actionVisualizer is set by
 * InstantiateActionVisualizer and is called directly by the selection and drag methods, so that
 * call comes first.
 */
using System.Collections.Generic;
using LinqExtensions;
using UnityEngine;

public class BomberMoveAction : PlayerAction
{
	/// <summary>
	/// Route whose first entry is the starting tile after SetInitialSelection; each later entry is
	/// one step with its jump flag.
	/// </summary>
	private List<TileMove>				targetedTiles;
	/// <summary>
	/// TilesInRange clears and refills this same list and returns it, so earlier results change on
	/// later calls.
	/// </summary>
	private List<Tile>					tilesInRange;
	public bool							layingMine;

	public MineLayingActionVisualizer	actionVisualizer;

	public BomberMoveAction(
		MapData mapData,
		PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.MoveLayMineAction)
	{
		this.targetedTiles	= new List<TileMove>();
		this.tilesInRange	= new List<Tile>();
	}

	public override bool TryGetAIActSub(out AIAct aiAct)
	{
		Tile startTile		= this.playerObject.currentPosition.GetValue();

		// In the conversion below, each candidate path to a destination tile starts with
		// startTile.
		var tilePaths		= GetTilePaths(startTile, this.playerObject.moveableHeight.GetValue(), false, this.playerObject.movement.GetValue());
		var dangerousTiles	= this.mapData.GetDangerousTiles(playerObject);

		FilterTilePaths(
			tilePaths,
			dangerousTiles);

		// True when the current tile is in the danger set, which marks the resulting act as
		// prioritized.
		var prioritize		= dangerousTiles.Contains(startTile);

		if (tilePaths.Count == 0)
		{
			aiAct			= new AIAct();
			return false;
		}

		var playerDistances			= this.mapData.GetUnsafeTiles(this.playerObject);
		var weightedRandomizer		= new WeightedDoubleRandomizer<Tile>();

		var playerDistancesPerTile	= this.mapData.GetAverageDistanceToOtherPlayersPerTile(tilePaths.Keys.ToListSafe(), this.playerObject);

		double maxDistance	= this.playerObject.maxRange.GetValue();

		foreach (var playerDistancesPerTileKV in playerDistancesPerTile)
		{
			var weight	= 1.0d;

			//Directness to targets
			foreach (var distance in playerDistancesPerTileKV.Value.Values)
			{
				// Each other player's distance scales the weight by 1/((d - maxRange)^2 + 1): with
				// maxRange 2, a distance of 2 keeps it and a distance of 4 multiplies it by 0.2.
				weight *= 1.0d / ((distance - maxDistance) * (distance - maxDistance) + 1.0d);
			}

			//Avoid enemies
			if (playerDistances.TryGetValue(playerDistancesPerTileKV.Key, out var enemyDistance))
			{
				// A tile in the unsafe map loses half its weight per unit of the stored value, so
				// a value of 1 halves it.
				weight *= 1.0d - enemyDistance * 0.5f;
			}

			weightedRandomizer.AddElement(playerDistancesPerTileKV.Key, weight);
		}

		// This also fails when playerDistancesPerTile came back empty for a non-empty tilePaths.
		if (weightedRandomizer.GetElementCount() == 0)
		{
			aiAct					= new AIAct();
			return false;
		}

		var targetTile				= weightedRandomizer.GetRandomElement(true);
		var tilePossibility			= tilePaths[targetTile];
		// After the destination is chosen by weight, one of its paths is picked uniformly.
		var tilePossibilityIndex	= BPRandom.Next(tilePossibility.Count);
		var tilePath				= tilePossibility[tilePossibilityIndex];

		var tileMoves				= new List<TileMove>();
		// Skips the path's first tile and records every step, marking steps to non-neighbours as
		// jumps.
		for (var t = 0; t < tilePath.Count - 1; t++)
		{
			var fromTile			= tilePath[t];
			var toTile				= tilePath[t+1];

			var jumped				= fromTile.neighboringTiles.Contains(toTile) == false;

			tileMoves.Add(new TileMove(toTile, jumped));
		}

		// Lay a mine?
		var averageDistPerTile		= mapData.GetAverageDistanceToOtherPlayersPerTile(startTile, this.playerObject);

		// Get closest players distance
		var closestDist				= int.MaxValue;
		foreach (var dist in averageDistPerTile.Values)
		{
			if (closestDist > dist)
			{
				closestDist = dist;
			}
		}

		// Attempt to mine if near enemies
		var mineChance				= 0.0;
		// Inverse of the nearest distance: 2 gives 0.5 and 5 gives 0.2, while 0 or less gives a
		// certain mine.
		if (closestDist > 0)
		{
			mineChance				= 1.0 / closestDist;
		}
		else
		{
			mineChance				= 1.0;
		}

		// A mine is requested only when ammo remains and the roll falls at or below the chance.
		var setMine					= this.playerObject.ammo.GetValue() > 0 && BPRandom.NextDouble() <= mineChance;

		aiAct						= new AIAct
		{
			boardAct				= new SaveableBomberMoveAct(this.playerObject, setMine, tileMoves),
			prioritize				= prioritize
		};

		return true;
	}

	public override void InstantiateActionVisualizer()
	{
		base.InstantiateActionVisualizer();
		this.actionVisualizer	= base.actionVisualizer as MineLayingActionVisualizer;
	}

	public override Tile GetMainTargetedTile()
	{
		// With only the starting entry, the main target is the player's own tile.
		if (this.targetedTiles.Count <= 1)
		{
			return this.playerObject.currentPosition.GetValue();
		}
		else
		{
			return this.targetedTiles[this.targetedTiles.Count - 1].toTile;
		}
	}

	public override List<Tile> GetSelectRespondingTiles(MapData mapData)
	{
		var selectTiles				= base.GetSelectRespondingTiles(mapData);

		var currentTile				= this.playerObject.currentPosition.GetValue();
		// The own tile can take a mine only with ammo left and no other board object on it at
		// blocking height 0 or above.
		if (this.playerObject.ammo.GetValue() > 0 && currentTile.boardObjects.Exists(bo => bo.blockingHeight.GetValue() >= 0 && bo != this.playerObject) == false)
		{
			selectTiles.Add(currentTile);
		}

		return selectTiles;
	}

	public override List<Tile> GetDragRespondingTiles(MapData mapData)
	{
		// A player who cannot move gets no drag targets.
		if (this.playerObject.canMove.GetValue() == false)
		{
			return new List<Tile>();
		}

		var tilesInRange	= TilesInRange(mapData);
		return tilesInRange;
	}

	/// <summary>
	/// Returns this.tilesInRange itself after refilling it, starting from the current tile at depth
	/// 0.
	/// </summary>
	private List<Tile> TilesInRange(MapData mapData)
	{
		this.tilesInRange.Clear();
		var tilesChecked				= new List<Tile>();
		var tilesToCheck				= new List<TileDepth>();
		tilesToCheck.Add(new TileDepth(this.playerObject.currentPosition.GetValue(), 0, -1));

		var moveDistance				= this.playerObject.movement.GetValue();
		var moveBlockingHeight			= this.playerObject.moveableHeight.GetValue();

		while (tilesToCheck.Count != 0)
		{
			// The list is sorted deepest-first, so removing the last element takes a shallowest
			// pending tile.
			var tileDepth				= tilesToCheck[tilesToCheck.Count - 1];
			tilesToCheck.RemoveAt(tilesToCheck.Count - 1);

			// Tiles are recorded when popped, so tiles at exactly moveDistance are included but
			// not expanded.
			this.tilesInRange.Add(tileDepth.tile);

			if (tileDepth.depth < moveDistance)
			{
				foreach (var neighbor in tileDepth.tile.neighboringTiles)
				{
					// A neighbour is handled only on first sight, so a blocking tile seen once is
					// not looked at again from elsewhere.
					if (tilesChecked.Contains(neighbor))
					{
						continue;
					}

					tilesChecked.Add(neighbor);
					if (neighbor.IsBlocking(moveBlockingHeight))
					{
						continue;
					}

					// Each free neighbour is one step deeper than the tile it was reached from.
					tilesToCheck.Add(new TileDepth(neighbor, tileDepth.depth + 1, tileDepth.depth));
				}

				// The sort runs after every expansion so the next pop again takes a shallowest
				// entry.
				QuickSort(tilesToCheck, 0, tilesToCheck.Count - 1);
			}
		}

		return this.tilesInRange;
	}

	private struct TileDepth
	{
		public int fromDepth;
		public int depth;
		public Tile tile;

		public TileDepth(Tile tile, int depth, int fromDepth)
		{
			this.tile		= tile;
			this.depth		= depth;
			this.fromDepth	= fromDepth;
		}
	}

	/// <summary>
	/// Recursive in-place quicksort over Partition; entries of equal depth keep no fixed order.
	/// </summary>
	private static void QuickSort(List<TileDepth> input, int low, int high)
	{
		int depth;

		if (low < high)
		{
			depth = Partition(input, low, high);
			QuickSort(input, low, depth - 1);
			QuickSort(input, depth + 1, high);
		}
	}

	private static int Partition(List<TileDepth> input, int low, int high)
	{
		// The pivot compares each entry's depth against the last entry's depth, sorting deepest
		// first so the shallowest entry ends up last.
		var pivot		= input[high].depth;

		var i			= low - 1;
		for (var j = low; j < high; j++)
		{
			if (input[j].depth >= pivot)
			{
				i++;
				Swap(input, i, j);
			}
		}

		// The pivot goes directly after the entries with depth at or above it, and its index
		// splits the next recursion.
		Swap(input, i + 1, high);
		return i + 1;
	}

	private static void Swap(List<TileDepth> ar, int a, int b)
	{
		var temp		= ar[a];
		ar[a]			= ar[b];
		ar[b]			= temp;
	}

	public override void RespondDrag(Tile fromTile, Tile toTile)
	{
		// HandleDrag's select and unselect calls all run between this lock and the unlock below.
		this.actionVisualizer.LockExtraEffectUpdating();
		HandleDrag(fromTile, toTile);
		this.actionVisualizer.UnlockExtraEffectUpdating();
	}

	private void HandleDrag(Tile fromTile, Tile toTile)
	{
		var fromTileIndex		= targetedTiles.FindIndex(i => i.toTile == fromTile);
		var toTileIndex			= targetedTiles.FindIndex(i => i.toTile == toTile);
		// When fromTile is not on the route, no trimming happens and only the extension phase
		// runs.
		if (fromTileIndex >= 0)
		{
			if (toTileIndex < fromTileIndex && toTileIndex >= 0)
			{
				// User wants to attempt drag towards same tile
				if (toTileIndex > 0)
				{
					// Keeps the route up to and including toTile; with toTileIndex 0 the else
					// branch has the same result.
					while (this.targetedTiles.Count > toTileIndex + 1)
					{
						this.actionVisualizer.UnSelectTile(this.targetedTiles[this.targetedTiles.Count - 1].toTile);
						this.targetedTiles.RemoveAt(this.targetedTiles.Count - 1);
					}
				}
				else
				{
					while (this.targetedTiles.Count > 1)
					{
						this.actionVisualizer.UnSelectTile(this.targetedTiles[this.targetedTiles.Count - 1].toTile);
						this.targetedTiles.RemoveAt(this.targetedTiles.Count - 1);
					}
				}
			}
			else if (fromTileIndex > 0)
			{
				// Dragging from a later route tile drops everything after it.
				while (this.targetedTiles.Count > fromTileIndex + 1)
				{
					this.actionVisualizer.UnSelectTile(this.targetedTiles[this.targetedTiles.Count - 1].toTile);
					this.targetedTiles.RemoveAt(this.targetedTiles.Count - 1);
				}
			}
			else
			{
				while (this.targetedTiles.Count > 1)
				{
					this.actionVisualizer.UnSelectTile(this.targetedTiles[this.targetedTiles.Count - 1].toTile);
					this.targetedTiles.RemoveAt(this.targetedTiles.Count - 1);
				}
			}
		}

		// Branch points are tried from the newest route entry back to the start, and the first
		// acceptable one wins.
		for (var i = this.targetedTiles.Count - 1; i >= 0; i--)
		{
			var pathCalculator		= new PathCalculator();
			var node				= pathCalculator.GetPath(this.targetedTiles[i].toTile, toTile, this.playerObject.moveableHeight.GetValue(), false);
			var offset				= 0;
			for (var t = i; t > 0; t--)
			{
				// Sums the steps already taken up to entry i, counting 2 for a jump; route [S, A,
				// B] with i = 2 gives 2.
				offset				+= (this.targetedTiles[t].jump ? 2 : 1);
			}

			// The new path length plus offset must fit the movement: with movement 4 and offset 2,
			// length 2 fits.
			if (node != null && node.length + offset <= this.playerObject.movement.GetValue())
			{
				// Found valid path in TilesInRange!
				var tiles			= new List<Node>();

				// Collect the tiles in path
				while (node != null)
				{
					tiles.Add(node.node);
					node			= node.previousNode;
				}

				// Check if path contains an earlier selected tile
				var containsTarget	= false;
				for (var t = 0; t < i; t++)
				{
					// Rejects a path that revisits a route tile before entry i, so the route does
					// not loop back on itself.
					if (tiles.AnySafe(k => k as Tile == this.targetedTiles[t].toTile))
					{
						containsTarget	= true;
						break;
					}
				}
				if (containsTarget)
				{
					continue;
				}

				// Unselect nodes
				while (i < this.targetedTiles.Count)
				{
					// Entry i and everything after it are removed before the new path is appended.
					this.actionVisualizer.UnSelectTile(this.targetedTiles[this.targetedTiles.Count - 1].toTile);
					this.targetedTiles.RemoveAt(this.targetedTiles.Count - 1);
				}

				// Select new nodes
				for (var t = tiles.Count - 1; t >= 0; t--)
				{
					var tile				= tiles[t] as Tile;
					// The jump flag compares each new tile with the entry just before it; on an
					// empty route it is false.
					var jump				= this.targetedTiles.Count > 0 && this.targetedTiles[this.targetedTiles.Count - 1].toTile.neighboringTiles.Contains(tile) == false;
					this.targetedTiles.Add(new TileMove(tile, jump));

					this.actionVisualizer.SelectTile(tile, true);
				}

				return;
			}
		}
	}

	public override void RespondSelect(Tile tile)
	{
		// Each select flips the mine flag and adds or removes the mine marker on the tapped tile.
		if (this.layingMine)
		{
			this.layingMine		= false;
			this.actionVisualizer.UnSelectMineLayTile(tile);
		}
		else
		{
			this.layingMine		= true;
			this.actionVisualizer.SelectMineLayTile(tile);
		}
	}

	public override void Reset()
	{
		this.layingMine = false;
	}

	public override void SetInitialSelection()
	{
		var currentTile			= this.playerObject.currentPosition.GetValue();
		this.targetedTiles.Clear();
		this.targetedTiles.Add(new TileMove(currentTile, false));

		// Marks the reachable tiles, highlights the start and offers the mine tiles;
		// actionVisualizer must already be set.
		this.actionVisualizer.SetSelectableTiles(this.mapData, TilesInRange(this.mapData));
		this.actionVisualizer.SelectTile(currentTile, false);
		this.actionVisualizer.SetMineLayingTiles(GetSelectRespondingTiles(this.mapData));
	}

	public override List<Tile> GetMoveTiles(MapData mapData, PlayerObject playerObject)
	{
		return TilesInRange(mapData);
	}

	public override bool AllowAction()
	{
		if (this.playerObject.canMove.GetValue() == false)
		{
			return false;
		}

		var tilesInRange		= TilesInRange(this.mapData);
		if (tilesInRange.Count == 0)
		{
			return false;
		}

		return true;
	}

	public override NewSaveableBoardAct GetBoardAct()
	{
		// Returns null until a step exists; otherwise every entry after the start becomes a move.
		if (this.targetedTiles.Count <= 1)
		{
			return null;
		}

		var tiles = new List<TileMove>();

		for (var t = 1; t < this.targetedTiles.Count; t++)
		{
			tiles.Add(this.targetedTiles[t]);
		}

		return new SaveableBomberMoveAct(this.playerObject, this.layingMine, tiles);
	}

	public override bool AllowSubmit()
	{
		// Submitting needs the start entry plus at least one step.
		if (this.targetedTiles.Count < 2)
		{
			return false;
		}

		return true;
	}

	public override bool KeepFocus()
	{
		return true;
	}

	public override ActionIconType GetActionIconType()
	{
		if (this.layingMine)
		{
			return ActionIconType.Mine;
		}
		else
		{
			return ActionIconType.Move;
		}
	}
}
