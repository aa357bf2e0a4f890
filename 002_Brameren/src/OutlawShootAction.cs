/*
 * Lets a player, or the AI, shoot in two steps: first a main tile in a straight line from the
 * shooter, then one of up to three tiles around it. The result is a SaveableOutlawShootAct built
 * from the first main/secondary pair. mainTiles and secondairyTiles are parallel lists paired by
 * index, and secondairyTiles is either as long as mainTiles or one shorter. The shorter case means
 * the newest main tile is still waiting for its secondary. GetSelectRespondingTiles fills
 * mainTargetableTiles, which SetInitialSelection and RespondSelect then read, so it has to run
 * before them. The AI enumerates every main/secondary pair, prefers pairs touching a guaranteed
 * position, and otherwise draws by move-tile weight.
 */
using LinqExtensions;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class OutlawShootAction : PlayerAction
{
	/// <summary>
	/// Cap on main/secondary pairs, read from playerObject.target at construction.
	/// </summary>
	private int maxTargets;
	/// <summary>
	/// Assigned only in GetSelectRespondingTiles; SetInitialSelection and the add-main branch of
	/// RespondSelect read it.
	/// </summary>
	private List<Tile> mainTargetableTiles;
	private List<Tile> secondairyTargetableTiles;
	/// <summary>
	/// Chosen main tiles, where index i pairs with secondairyTiles[i].
	/// </summary>
	private List<Tile> mainTiles;
	private List<Tile> secondairyTiles;

	public OutlawShootAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction)
	{
		mainTiles = new List<Tile>();
		secondairyTiles = new List<Tile>();
		secondairyTargetableTiles = new List<Tile>();
		maxTargets = playerObject.target;
	}

	/// <summary>
	/// Every collection built in this class holds exactly one adjacent tile, the candidate
	/// secondary, so adjacentTiles[0] is always present.
	/// </summary>
	private class TileCollection
	{
		public Tile mainTile;
		public List<Tile> adjacentTiles;

		public TileCollection(Tile mainTile, List<Tile> adjacentTiles)
		{
			this.mainTile = mainTile;
			this.adjacentTiles = adjacentTiles;
		}
	}

	/// <summary>
	/// Makes one collection per candidate secondary, using the same three directions as
	/// GetSurroundingTiles. A main tile with all three neighbours yields three pairs, and a tile
	/// off the shooter's lines yields none.
	/// </summary>
	private List<TileCollection> GetPossibleFiringCollections(Tile targetableTile)
	{
		List<TileCollection> tileCollections = new List<TileCollection>();
		TileDirection mainDirection;

		if(playerObject.currentPosition.GetValue().TryGetTileDirectionStraight(targetableTile, out mainDirection))
		{
			TileDirection leftDir = TileDirectionFunctions.RotateLeft(TileDirectionFunctions.Flip(mainDirection));
			TileDirection rightDir = TileDirectionFunctions.RotateRight(TileDirectionFunctions.Flip(mainDirection));

			Tile tile;
			if(targetableTile.TryGetTileFromDirection(leftDir, out tile, false))
			{
				TileCollection leftCollection = new TileCollection(targetableTile, new List<Tile>{tile});
				tileCollections.Add(leftCollection);
			}
			if(targetableTile.TryGetTileFromDirection(rightDir, out tile, false))
			{
				TileCollection rightCollection = new TileCollection(targetableTile, new List<Tile>{tile});
				tileCollections.Add(rightCollection);
			}
			if(targetableTile.TryGetTileFromDirection(mainDirection, out tile, false))
			{
				TileCollection forwardCollection = new TileCollection(targetableTile, new List<Tile>{tile});
				tileCollections.Add(forwardCollection);
			}
		}

		return tileCollections;
	}

	/// <summary>
	/// Pairs match on either of their tiles and appear once per listed tile they touch.
	/// </summary>
	private List<TileCollection> TileCollectionIntersect(List<TileCollection> tileCollections, List<Tile> intersectionList)
	{
		List<TileCollection> res = new List<TileCollection>();
		foreach(Tile tile in intersectionList)
		{
			res.AddRange(tileCollections.WhereSafe(i => i.mainTile == tile || i.adjacentTiles.Contains(tile)));
		}
		return res;
	}

	/// <summary>
	/// If any pair touches a guaranteed position, a random matching pair becomes a prioritized act.
	/// Otherwise pairs are weighted by the move tiles they touch, and false comes back when none
	/// touch any.
	/// </summary>
	public override bool TryGetAIActSub(out AIAct aiAct)
	{
		List<Tile> mainTargetableTiles = GetMainTargetableTiles();
		List<TileCollection> tileCollections = new List<TileCollection>();

		foreach(Tile tile in mainTargetableTiles) 
		{
			tileCollections.AddRange(GetPossibleFiringCollections(tile));
		}

		List<Tile> guarenteedPositions = mapData.GetGuaranteedPlayerPositions(playerObject);
		List<TileCollection> collectionIntersect = TileCollectionIntersect(tileCollections, guarenteedPositions);

		if(collectionIntersect.Count>0)
		{
			TileCollection tileCollection = collectionIntersect[BPRandom.Next(collectionIntersect.Count)];
			aiAct = new AIAct
			{
				boardAct = new SaveableOutlawShootAct(playerObject, tileCollection.mainTile, tileCollection.adjacentTiles[0]),
				prioritize=true
			};
			return true;
		}

		WeightedDoubleRandomizer<TileCollection> weighted = new WeightedDoubleRandomizer<TileCollection>();

		Dictionary<Tile, double> moveTiles = mapData.GetPlayerMoveTiles(playerObject); 
		foreach(KeyValuePair<Tile, double> item in moveTiles) 
		{
			Tile moveTile = item.Key;
			List<TileCollection> safeTileCollections = tileCollections.WhereSafeList(i => i.mainTile == moveTile || i.adjacentTiles.Contains(moveTile));
			foreach(TileCollection tileCollection in safeTileCollections) 
			{
				weighted.AddElement(tileCollection, item.Value);
			}
		}

		if(weighted.GetElementCount() == 0)
		{
			aiAct = new AIAct();
			return false;
		}

		TileCollection pickedCollection = weighted.GetRandomElement(true);

		aiAct = new AIAct
		{
			boardAct = new SaveableOutlawShootAct(playerObject, pickedCollection.mainTile, pickedCollection.adjacentTiles[0]),
			prioritize=false
		};
		return true;
	}

	public override Tile GetMainTargetedTile()
	{
		// The focus is the newest secondary tile, or the shooter's tile before any secondary
		// exists.
		if(secondairyTiles.Count == 0) 
			return playerObject.currentPosition.GetValue();

		return secondairyTiles[secondairyTiles.Count-1];
	}

	/// <summary>
	/// Recomputes both candidate lists and returns the main candidates followed by all their
	/// possible secondaries, which can contain repeats.
	/// </summary>
	public override List<Tile> GetSelectRespondingTiles(MapData mapData)
	{
		secondairyTargetableTiles = new List<Tile>();

		mainTargetableTiles = GetMainTargetableTiles();
		foreach(Tile tile in mainTargetableTiles)
		{
			secondairyTargetableTiles.AddRange(GetSurroundingTiles(tile));
		}

		List<Tile> targetables = new List<Tile>(mainTargetableTiles);
		targetables.AddRange(secondairyTargetableTiles);

		return targetables;
	}

	/// <summary>
	/// mainDirection points from the shooter to mainTile. The two rotations of its reverse pick the
	/// neighbours on either side of the backward direction, and the third tile lies straight beyond
	/// mainTile. Missing neighbours are skipped, and a mainTile off the shooter's lines gives an
	/// empty list.
	/// </summary>
	private List<Tile> GetSurroundingTiles(Tile mainTile)
	{
		List<Tile> tiles = new List<Tile>();
		TileDirection mainDirection;

		if(playerObject.currentPosition.GetValue().TryGetTileDirectionStraight(mainTile, out mainDirection))
		{
			TileDirection leftDir = TileDirectionFunctions.RotateLeft(TileDirectionFunctions.Flip(mainDirection));
			TileDirection rightDir = TileDirectionFunctions.RotateRight(TileDirectionFunctions.Flip(mainDirection));

			Tile tile;
			if(mainTile.TryGetTileFromDirection(leftDir, out tile, false))
			{
				tiles.Add(tile);
			}
			if(mainTile.TryGetTileFromDirection(rightDir, out tile, false))
			{
				tiles.Add(tile);
			}
			if(mainTile.TryGetTileFromDirection(mainDirection, out tile, false))
			{
				tiles.Add(tile);
			}
		}

		return tiles;
	}

	private void RemoveTargetingTiles(List<Tile> tiles)
	{
		foreach(Tile tile in tiles)
		{
			RemoveTargetingTile(tile);
		}
	}

	private void RemoveTargetingTile(Tile tile)
	{
		secondairyTiles.Remove(tile);
		if(!secondairyTiles.Contains(tile))
		{
			actionVisualizer.UnSelectTile(tile);
		}
	}

	private void AddTargetingTiles(List<Tile> tiles)
	{
		foreach(Tile tile in tiles)
		{
			AddTargetingTile(tile);
		}
	}

	private void AddTargetingTile(Tile tile)
	{
		if(!secondairyTiles.Contains(tile))
		{
			actionVisualizer.SelectTile(tile, true);
		}
		secondairyTiles.Add(tile);
	}

	/// <summary>
	/// Tests the clicked tile against four cases in order: chosen main, chosen secondary, candidate
	/// for the waiting main, new main. Afterwards it repaints the selectable and selected tiles
	/// from both lists.
	/// </summary>
	public override void RespondSelect(Tile tile)
	{
		int mainIndex = mainTiles.FindIndex(i=>i==tile);
		int secondairyIndex = secondairyTiles.FindIndex(i=>i==tile);

		if(mainIndex >= 0) // Remove main tile
		{
			// The paired secondary exists only if this main is not the one still waiting.
			if(secondairyTiles.Count>mainIndex)
			{
				secondairyTiles.RemoveAt(mainIndex);
			}
			mainTiles.RemoveAt(mainIndex);
		}
		else if(secondairyIndex >= 0) // Change secondairy tile
		{
			// A waiting main is discarded first, so the pairs line up before the clicked
			// secondary's index is used on mainTiles.
			if(secondairyTiles.Count < mainTiles.Count)
			{
				mainTiles.RemoveAt(mainTiles.Count-1);
			}
			secondairyTiles.RemoveAt(secondairyIndex);
			// The main that lost its secondary moves to the end and becomes the waiting main. For
			// example, mains [A, B] with secondaries [a, b]: clicking a leaves mains [B, A] and
			// secondaries [b].
			Tile main = mainTiles[secondairyIndex];
			mainTiles.RemoveAt(secondairyIndex);
			mainTiles.Add(main);
		}
		else if(secondairyTiles.Count<mainTiles.Count) // Can still add a secondairyTiles
		{
			Tile mainTile = mainTiles[mainTiles.Count-1];
			List<Tile> secondairyTargetableTiles = GetSurroundingTiles(mainTile);

			// Clicks outside the waiting main's candidates change nothing.
			if(secondairyTargetableTiles.Contains(tile))
			{
				secondairyTiles.Add(tile);
			}
		}
		else if(mainTargetableTiles.Contains(tile)) // Add main tile
		{
			mainTiles.Add(tile);
			// Past the cap, the oldest pair goes. With maxTargets 1 and pair A/a, clicking B
			// leaves B waiting and no secondaries.
			if(mainTiles.Count>maxTargets)
			{
				mainTiles.RemoveAt(0); 
				secondairyTiles.RemoveAt(0); 
			}
		}

		// Visualize
		if(secondairyTiles.Count < mainTiles.Count)  // Main selected
		{
			// While a main waits, only its candidate secondaries are offered; otherwise all main
			// candidates are offered.
			Tile mainTile = mainTiles[mainTiles.Count-1];
			List<Tile> secondairyTargetableTiles = GetSurroundingTiles(mainTile);
			actionVisualizer.SetSelectableTiles(mapData, secondairyTargetableTiles);
		}
		else
		{
			actionVisualizer.SetSelectableTiles(mapData, mainTargetableTiles);
		}

		// Main tiles are selected with true and secondaries with false.
		foreach(Tile mainTile in mainTiles)
		{
			actionVisualizer.SelectTile(mainTile, true);
		}

		foreach(Tile sideTile in secondairyTiles)
		{
			actionVisualizer.SelectTile(sideTile, false);
		}
	}

	/// <summary>
	/// Clears the pairs only; the candidate lists stay until GetSelectRespondingTiles runs again.
	/// </summary>
	public override void Reset()
	{
		mainTiles.Clear();
		secondairyTiles.Clear();
	}

	/// <summary>
	/// Relies on mainTargetableTiles from an earlier GetSelectRespondingTiles call.
	/// </summary>
	public override void SetInitialSelection()
	{
		actionVisualizer.SetSelectableTiles(mapData, mainTargetableTiles);
	}

	/// <summary>
	/// Submits only the first pair; AllowSubmit ensures both lists are non-empty.
	/// </summary>
	public override NewSaveableBoardAct GetBoardAct()
	{
		Tile mainTile = mainTiles[0];
		Tile secondairyTile = secondairyTiles[0];
		return new SaveableOutlawShootAct(playerObject, mainTile, secondairyTile);
	}

	public override bool KeepFocus()
	{
		if(mainTiles.Count == 0) 
			return false;

		return true;
	}

	public override bool AllowAction()
	{
		if(playerObject.ammo.GetValue() == 0) 
			return false;

		return true;
	}

	/// <summary>
	/// Submission waits until every main tile has its secondary.
	/// </summary>
	public override bool AllowSubmit()
	{
		if(mainTiles.Count == 0) 
			return false;

		if(mainTiles.Count != secondairyTiles.Count) 
			return false;

		return true;
	}

	public override ActionIconType GetActionIconType() 
	{
		return ActionIconType.Shoot;
	}
}
