/*
 * Lets a player, or the AI acting for it, choose shooting targets in straight lines from its own
 * tile and turns the choice into a SaveableHermitShootAct. Each chosen main tile also covers every
 * tile between it and the shooter, as found by GetSurroundingTiles. Highlights go through a
 * counted list, so lines that overlap share highlighted tiles. RespondSelect keeps at most
 * maxTargets main tiles and drops the oldest, and GetBoardAct reads the first one left once
 * AllowSubmit has confirmed there is one. The AI path scores the same groups of main tile plus
 * line against GetGuaranteedPlayerPositions and GetPlayerMoveTiles.
 */
using LinqExtensions;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class HermitShootAction : PlayerAction
{
	/// <summary>
	/// Cap on main targets, read once from playerObject.target at construction.
	/// </summary>
	private int maxTargets;
	/// <summary>
	/// Main tiles in the order chosen; the newest is the focus tile and the oldest becomes the
	/// board act.
	/// </summary>
	private List<Tile> targetingTiles;

	/// <summary>
	/// Every highlighted tile, listed once per selected line that covers it. A tile stays
	/// highlighted while any copy remains, so removing one line leaves tiles that another line
	/// still covers lit.
	/// </summary>
	private List<Tile> secondairyTiles;

	public HermitShootAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction)
	{
		targetingTiles = new List<Tile>();
		secondairyTiles = new List<Tile>();
		maxTargets = playerObject.target;
	}

	/// <summary>
	/// Pairs a candidate main tile with the tiles its shot covers, so the AI can match a group by
	/// any of its tiles.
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
	/// Adds each collection once per listed tile it covers, so a collection covering two listed
	/// tiles fills two slots and is twice as likely in the index draw that follows.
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
	/// Builds one collection per targetable main tile. If any collection covers a guaranteed
	/// position, it picks one of those and marks the act prioritized. Otherwise it draws by
	/// move-tile weight, and it returns false with an empty act when no collection covers a move
	/// tile.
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
				boardAct = new SaveableHermitShootAct(playerObject, tileCollection.mainTile),
				prioritize=true
			};
			return true;
		}

		WeightedDoubleRandomizer<TileCollection> weighted = new WeightedDoubleRandomizer<TileCollection>();

		// A collection that covers several move tiles is added once for each of them, with that
		// tile's weight.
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
			boardAct = new SaveableHermitShootAct(playerObject, pickedCollection.mainTile),
			prioritize=false
		};
		return true;
	}

	public override Tile GetMainTargetedTile()
	{
		// With nothing chosen, the focus falls back to the shooter's own tile.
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
	/// Drops one counted copy and removes the highlight only when no other line still holds the
	/// tile.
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
	/// Only the first copy changes the highlight; later copies just raise the count.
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
	/// Selecting a chosen main tile again removes its line and the tile itself; any other tile is
	/// appended with its line. GetSurroundingTiles already includes the main tile, so the tile
	/// holds two copies and both removals are needed to clear it.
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

			// Past the cap, the oldest main tile and its line are dropped. With maxTargets 1,
			// choosing B while A is chosen leaves only B, and tiles both lines share stay
			// highlighted.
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
	/// Walks one step at a time from mainTile toward the shooter, collecting mainTile and each tile
	/// in between but not the shooter's tile. A main tile three steps away yields three tiles.
	/// </summary>
	private List<Tile> GetSurroundingTiles(Tile mainTile)
	{
		List<Tile> tiles = new List<Tile>();

		TileDirection direction;
		Tile currentPos = playerObject.currentPosition.GetValue();
		mainTile.TryGetTileDirectionStraight(currentPos, out direction);

		Tile previousTile = mainTile;
		while(currentPos!=previousTile)
		{
			tiles.Add(previousTile);
			previousTile.TryGetTileFromDirection(direction, out previousTile, false);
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

	public override NewSaveableBoardAct GetBoardAct()
	{
		// Uses the earliest remaining choice; AllowSubmit guards against the empty list.
		return new SaveableHermitShootAct(playerObject, targetingTiles[0]);
	}

	public override bool KeepFocus()
	{
		if(targetingTiles.Count == 0) 
			return false;

		return true;
	}

	public override bool AllowAction()
	{
		// The action is unavailable once ammo reaches zero.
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
