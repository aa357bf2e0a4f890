/*
 * Lets a player, or the AI, choose straight-line target tiles up to maxTargets and produces a
 * SaveableMarauderShootAct for the first one. A main tile's area comes from GetSurroundingTiles:
 * the tile one step from it toward the shooter plus that tile's other neighbours, never the
 * shooter's own tile. RespondSelect toggles selections, and highlights are tracked through a
 * counted list so overlapping areas keep shared tiles lit. TryGetAIActSub ranks the same
 * main-tile-plus-area groups. It prefers any group that covers a guaranteed position and otherwise
 * draws by move-tile weights.
 */
using LinqExtensions;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MarauderShootAction : PlayerAction
{
	private int maxTargets;
	/// <summary>
	/// Chosen main tiles, oldest first; GetMainTargetedTile shows the newest and GetBoardAct sends
	/// the oldest.
	/// </summary>
	private List<Tile> targetingTiles;

	/// <summary>
	/// Counted highlights: a tile appears once for each selected area that covers it.
	/// </summary>
	private List<Tile> secondairyTiles;

	public MarauderShootAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction)
	{
		targetingTiles = new List<Tile>();
		secondairyTiles = new List<Tile>();
		maxTargets = playerObject.target;
	}

	/// <summary>
	/// A main tile with the area it hits, so the AI can match positions against either.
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
	/// Matches are collected per listed tile, so a group appears repeatedly and biases the later
	/// random index toward groups that cover more listed tiles.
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
	/// Returns true with prioritize set when a group covers a guaranteed position. Returns true
	/// without it when a group covers a weighted move tile, and false with an empty act when
	/// neither holds.
	/// </summary>
	public override bool TryGetAIActSub(out AIAct aiAct)
	{
		List<Tile> mainTargetableTiles = GetMainTargetableTiles();
		List<TileCollection> tileCollections = new List<TileCollection>();

		foreach(Tile tile in mainTargetableTiles) 
		{
			tileCollections.Add(new TileCollection(tile, GetSurroundingTiles(tile)));
		}

		List<Tile> guarenteedPositions = mapData.GetGuaranteedPlayerPositions(playerObject);
		List<TileCollection> collectionIntersect = TileCollectionIntersect(tileCollections, guarenteedPositions);

		if(collectionIntersect.Count>0)
		{
			TileCollection tileCollection = collectionIntersect[BPRandom.Next(collectionIntersect.Count)];
			aiAct = new AIAct
			{
				boardAct = new SaveableMarauderShootAct(playerObject, tileCollection.mainTile),
				prioritize=true
			};
			return true;
		}

		// Each group gets one entry per move tile it covers, weighted by that tile's value.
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
			boardAct = new SaveableMarauderShootAct(playerObject, pickedCollection.mainTile),
			prioritize=false
		};
		return true;
	}

	public override Tile GetMainTargetedTile()
	{
		if(targetingTiles.Count == 0) 
			return playerObject.currentPosition.GetValue();

		return targetingTiles[targetingTiles.Count-1];
	}

	public override List<Tile> GetSelectRespondingTiles(MapData mapData)
	{
		return GetMainTargetableTiles();
	}

	private void RemoveTargetingTiles(List<Tile> tiles)
	{
		foreach(Tile tile in tiles)
		{
			RemoveTargetingTile(tile);
		}
	}

	/// <summary>
	/// The highlight goes only when the last counted copy of the tile is gone.
	/// </summary>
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

	/// <summary>
	/// Only the first copy changes the highlight.
	/// </summary>
	private void AddTargetingTile(Tile tile)
	{
		if(!secondairyTiles.Contains(tile))
		{
			actionVisualizer.SelectTile(tile, true);
		}
		secondairyTiles.Add(tile);
	}

	/// <summary>
	/// Reselecting a main tile drops it and its area. A new tile is appended with its area, and
	/// exceeding maxTargets evicts the oldest main tile together with its area.
	/// </summary>
	public override void RespondSelect(Tile tile)
	{
		int index = targetingTiles.FindIndex(i=>i==tile);
		if(index >= 0) // Toggle off previous tile index
		{
			List<Tile> surroundingTiles = GetSurroundingTiles(tile);
			RemoveTargetingTiles(surroundingTiles);
			targetingTiles.RemoveAt(index);
			RemoveTargetingTile(tile);
		}
		else
		{
			List<Tile> surroundingTiles = GetSurroundingTiles(tile);
			AddTargetingTiles(surroundingTiles);
			targetingTiles.Add(tile); // add new tile at end
			AddTargetingTile(tile);

			// With maxTargets 2 and A, B chosen, picking C gives [A, B, C]; then A and its area
			// are dropped, leaving [B, C].
			if(targetingTiles.Count > maxTargets)
			{
				Tile first = targetingTiles[0];
				surroundingTiles = GetSurroundingTiles(first);
				RemoveTargetingTiles(surroundingTiles);
				targetingTiles.Remove(first);
				RemoveTargetingTile(first);
			}
		}
	}

	/// <summary>
	/// Returns empty when mainTile is not in a straight line from the shooter or has no neighbour
	/// toward it.
	/// </summary>
	private List<Tile> GetSurroundingTiles(Tile mainTile)
	{
		List<Tile> tiles = new List<Tile>();

		TileDirection direction;
		Tile currentPos = playerObject.currentPosition.GetValue();
		if(!mainTile.TryGetTileDirectionStraight(currentPos, out direction)) {
			return tiles;
		}

		Tile nextTile;
		if(!mainTile.TryGetTileFromDirection(direction, out nextTile, false)){
			return tiles;
		}

		// When mainTile is adjacent to the shooter, the step lands on the shooter's tile, which is
		// left out; the loop below then collects the shooter's other neighbours.
		if(nextTile!=currentPos)
		{
			tiles.Add(nextTile);
		}

		// Every other direction from nextTile contributes its neighbour. The direction that
		// continues toward the shooter is skipped, and the step back usually returns to mainTile,
		// which the counted highlights accept as an extra copy.
		foreach(TileDirection dir in System.Enum.GetValues(typeof(TileDirection)))
		{
			if(dir == direction) continue;

			Tile sideTile;
			if(!nextTile.TryGetTileFromDirection(dir, out sideTile, false)) continue;
			if(sideTile == currentPos) continue;

			tiles.Add(sideTile);
		}

		return tiles;
	}

	public override void Reset()
	{
		targetingTiles.Clear();
		secondairyTiles.Clear();
	}

	public override void SetInitialSelection()
	{
		actionVisualizer.SetSelectableTiles(mapData, GetMainTargetableTiles());
	}

	/// <summary>
	/// Sends the oldest choice and needs AllowSubmit's non-empty check to have passed.
	/// </summary>
	public override NewSaveableBoardAct GetBoardAct()
	{
		return new SaveableMarauderShootAct(playerObject, targetingTiles[0]);
	}

	public override bool KeepFocus()
	{
		if(targetingTiles.Count == 0) 
			return false;

		return true;
	}

	public override bool AllowAction()
	{
		// The action is unavailable with no ammo.
		if(playerObject.ammo.GetValue() == 0) 
			return false;

		return true;
	}

	public override bool AllowSubmit()
	{
		if(targetingTiles.Count == 0) 
			return false;

		return true;
	}

	public override ActionIconType GetActionIconType() 
	{
		return ActionIconType.Shoot;
	}
}
