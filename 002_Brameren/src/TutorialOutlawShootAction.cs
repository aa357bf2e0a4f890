/*
 * Builds an area shot that hits a main tile in a straight line from the shooter plus one tile next
 * to it, for human selection and computer players alike. Adjacent candidates are the tiles left
 * and right of the main tile, found by rotating the reversed shooting direction, and the tile
 * beyond it in the shooting direction. A human picks a main tile and then its adjacent tile,
 * tracked as pairs across mainTiles and secondairyTiles; GetSelectRespondingTiles must run first,
 * since it fills mainTargetableTiles. The AI looks for a collection covering a guaranteed player
 * position first, then falls back to one weighted by likely player positions.
 */
using System;
using System.Collections.Generic;
using LinqExtensions;

public class TutorialOutlawShootAction : PlayerAction
{
    /// <summary>
    /// Cap on how many main tiles may be selected at once; exceeding it drops the oldest pair.
    /// </summary>
    private int maxTargets;
    private List<Tile> mainTargetableTiles;
    private List<Tile> secondairyTargetableTiles;
    /// <summary>
    /// mainTiles[k] pairs with secondairyTiles[k]; secondairyTiles is as long as mainTiles or one
    /// shorter, in which case the last main tile is waiting for its adjacent tile.
    /// </summary>
    private List<Tile> mainTiles;
    private List<Tile> secondairyTiles;

    public TutorialOutlawShootAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction) {
        this.mainTiles = new List<Tile>();
        this.secondairyTiles = new List<Tile>();
        this.secondairyTargetableTiles = new List<Tile>();
        this.maxTargets = playerObject.target;
    }

    /// <summary>
    /// Returns one collection per existing neighbor, each holding exactly one adjacent tile, which
    /// is why callers read adjacentTiles[0]; empty when the target is not on a straight line from
    /// the shooter.
    /// </summary>
    private List<TileCollection> GetPossibleFiringCollections(Tile targetableTile)
    {
        List<TileCollection> collections = new List<TileCollection>();
        TileDirection tileDirection;
        if (this.playerObject.currentPosition.GetValue().TryGetTileDirectionStraight(targetableTile, out tileDirection))
        {
            TileDirection leftDirection = TileDirectionFunctions.RotateLeft(TileDirectionFunctions.Flip(tileDirection));
            TileDirection rightDirection = TileDirectionFunctions.RotateRight(TileDirectionFunctions.Flip(tileDirection));
            Tile adjacentTile;
            if (targetableTile.TryGetTileFromDirection(leftDirection, out adjacentTile, false))
            {
                TileCollection leftCollection = new TileCollection(targetableTile, new List<Tile> {adjacentTile});
                collections.Add(leftCollection);
            }
            if (targetableTile.TryGetTileFromDirection(rightDirection, out adjacentTile, false))
            {
                TileCollection rightCollection = new TileCollection(targetableTile, new List<Tile> {adjacentTile});
                collections.Add(rightCollection);
            }
            if (targetableTile.TryGetTileFromDirection(tileDirection, out adjacentTile, false))
            {
                TileCollection frontCollection = new TileCollection(targetableTile, new List<Tile> {adjacentTile});
                collections.Add(frontCollection);
            }
        }
        return collections;
    }

    /// <summary>
    /// Collects collections whose main or adjacent tile is in intersectionList; a collection
    /// touching two listed tiles appears twice.
    /// </summary>
    private List<TileCollection> TileCollectionIntersect(List<TileCollection> tileCollections, List<Tile> intersectionList)
    {
        List<TileCollection> collections = new List<TileCollection>();
        foreach (Tile tile in intersectionList) {
            collections.AddRange(tileCollections.WhereSafe(i => i.mainTile == tile || i.adjacentTiles.Contains(tile)));
        }
        return collections;
    }

    public override bool TryGetAIActSub(out AIAct aiAct)
    {
        ShootActionData shootActionData;
        if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetShootActionData(out shootActionData) && shootActionData.nickName == this.playerObject.playerData.nickName) {
            Tile mainTile = this.mapData.GetTile(shootActionData.tileLocation);
            // The scripted step supplies the adjacent tile's location through extraData.
            Tile adjacentTile = this.mapData.GetTile(shootActionData.extraData);
            aiAct = new AIAct {
                boardAct = new SaveableOutlawShootAct(this.playerObject, mainTile, adjacentTile), 
                prioritize = true
            };
            Singleton<TutorialStepMessenger>.Instance.NextStep();
            return true;
        }
        List<Tile> mainTargetableTiles = this.GetMainTargetableTiles();
        List<TileCollection> firingCollections = new List<TileCollection>();
        foreach (Tile targetableTile in mainTargetableTiles)
        {
            firingCollections.AddRange(this.GetPossibleFiringCollections(targetableTile));
        }
        List<Tile> guaranteedPlayerPositions = this.mapData.GetGuaranteedPlayerPositions(this.playerObject);
        List<TileCollection> guaranteedHits = this.TileCollectionIntersect(firingCollections, guaranteedPlayerPositions);
        // A collection covering a position certain to hold a player is taken at once and
        // prioritized.
        if (guaranteedHits.Count > 0)
        {
            TileCollection tileCollection = guaranteedHits[BPRandom.Next(guaranteedHits.Count)];
            aiAct = new AIAct
            {
                boardAct = new SaveableOutlawShootAct(this.playerObject, tileCollection.mainTile, tileCollection.adjacentTiles[0]),
                prioritize = true
            };
            return true;
        }
        WeightedDoubleRandomizer<TutorialOutlawShootAction.TileCollection> weightedDoubleRandomizer = new WeightedDoubleRandomizer<TutorialOutlawShootAction.TileCollection>();
        Dictionary<Tile, double> playerMoveTiles = this.mapData.GetPlayerMoveTiles(this.playerObject);
        foreach (KeyValuePair<Tile, double> keyValuePair in playerMoveTiles)
        {
            Tile moveTile = keyValuePair.Key;
            // A collection matching several move tiles is added once per tile, each time with that
            // tile's weight.
            List<TileCollection> matchingCollections = firingCollections.WhereSafeList(i => i.mainTile == moveTile || i.adjacentTiles.Contains(moveTile));
            foreach (TileCollection elem in matchingCollections)
            {
                weightedDoubleRandomizer.AddElement(elem, keyValuePair.Value);
            }
        }
        if (weightedDoubleRandomizer.GetElementCount() == 0)
        {
            aiAct = new AIAct();
            return false;
        }
        TileCollection randomElement = weightedDoubleRandomizer.GetRandomElement(true);
        aiAct = new AIAct
        {
            boardAct = new SaveableOutlawShootAct(this.playerObject, randomElement.mainTile, randomElement.adjacentTiles[0]),
            prioritize = false
        };
        return true;
    }

    public override Tile GetMainTargetedTile()
	{
		if (this.mainTiles.Count == 0)
		{
			return this.playerObject.currentPosition.GetValue();
		}
		return this.mainTiles[this.mainTiles.Count - 1];
	}

	/// <summary>
	/// Recomputes main targets and the neighbors around each; this is where mainTargetableTiles
	/// gets assigned, and neighbors shared by two main tiles are listed more than once.
	/// </summary>
	public override List<Tile> GetSelectRespondingTiles(MapData mapData)
	{
		this.secondairyTargetableTiles = new List<Tile>();
		this.mainTargetableTiles = this.GetMainTargetableTiles();
		foreach (Tile mainTile in this.mainTargetableTiles) {
			this.secondairyTargetableTiles.AddRange(this.GetSurroundingTiles(mainTile));
		}
		List<Tile> respondingTiles = new List<Tile>(this.mainTargetableTiles);
		respondingTiles.AddRange(this.secondairyTargetableTiles);
		return respondingTiles;
	}

	/// <summary>
	/// Same left, right and front neighbors as GetPossibleFiringCollections, as a flat list; empty
	/// when mainTile is not straight from the shooter.
	/// </summary>
	private List<Tile> GetSurroundingTiles(Tile mainTile)
	{
		List<Tile> surroundingTiles = new List<Tile>();
		TileDirection tileDirection;
		if (!this.playerObject.currentPosition.GetValue().TryGetTileDirectionStraight(mainTile, out tileDirection))
		{
			return surroundingTiles;
		}
		TileDirection leftDirection = TileDirectionFunctions.RotateLeft(TileDirectionFunctions.Flip(tileDirection));
		TileDirection rightDirection = TileDirectionFunctions.RotateRight(TileDirectionFunctions.Flip(tileDirection));
		Tile adjacentTile;
		if (mainTile.TryGetTileFromDirection(leftDirection, out adjacentTile, false))
		{
			surroundingTiles.Add(adjacentTile);
		}
		if (mainTile.TryGetTileFromDirection(rightDirection, out adjacentTile, false))
		{
			surroundingTiles.Add(adjacentTile);
		}
		if (mainTile.TryGetTileFromDirection(tileDirection, out adjacentTile, false))
		{
			surroundingTiles.Add(adjacentTile);
		}
		return surroundingTiles;
	}

	public override void RespondSelect(Tile tile)
	{
		int mainIndex = this.mainTiles.FindIndex((Tile i) => i == tile);
		int secondaryIndex = this.secondairyTiles.FindIndex((Tile i) => i == tile);
		// Clicking a selected main tile removes it together with its adjacent tile, if that pair
		// is complete.
		if (mainIndex >= 0)
		{
			if (this.secondairyTiles.Count > mainIndex)
			{
				this.secondairyTiles.RemoveAt(mainIndex);
			}
			this.mainTiles.RemoveAt(mainIndex);
		}
		else if (secondaryIndex >= 0)
		{
			// Clicking a chosen adjacent tile first drops any waiting main tile, then unpairs the
			// clicked tile and moves its main tile to the end so it waits again; e.g. mains [A,B]
			// with adjacents [a,b], clicking a gives mains [B,A] and adjacents [b].
			if (this.secondairyTiles.Count < this.mainTiles.Count)
			{
				this.mainTiles.RemoveAt(this.mainTiles.Count - 1);
			}
			this.secondairyTiles.RemoveAt(secondaryIndex);
			Tile movedTile = this.mainTiles[secondaryIndex];
			this.mainTiles.RemoveAt(secondaryIndex);
			this.mainTiles.Add(movedTile);
		}
		else if (this.secondairyTiles.Count < this.mainTiles.Count)
		{
			// While a main tile waits, only its left, right or front neighbor is accepted; other
			// clicks change nothing.
			Tile mainTile = this.mainTiles[this.mainTiles.Count - 1];
			List<Tile> surroundingTiles = this.GetSurroundingTiles(mainTile);
			if (surroundingTiles.Contains(tile))
			{
				this.secondairyTiles.Add(tile);
			}
		}
		else if (this.mainTargetableTiles.Contains(tile))
		{
			// A new main tile is accepted only when every earlier one is paired; going past
			// maxTargets drops the oldest pair.
			this.mainTiles.Add(tile);
			if (this.mainTiles.Count > this.maxTargets)
			{
				this.mainTiles.RemoveAt(0);
				this.secondairyTiles.RemoveAt(0);
			}
		}
		// Selectable tiles narrow to the waiting main tile's neighbors, otherwise they return to
		// all main targets.
		if (this.secondairyTiles.Count < this.mainTiles.Count)
		{
			Tile lastMainTile = this.mainTiles[this.mainTiles.Count - 1];
			List<Tile> lastSurroundingTiles = this.GetSurroundingTiles(lastMainTile);
			this.actionVisualizer.SetSelectableTiles(this.mapData, lastSurroundingTiles);
		}
		else
		{
			this.actionVisualizer.SetSelectableTiles(this.mapData, this.mainTargetableTiles);
		}
		// Main tiles are marked with true and adjacent tiles with false.
		foreach (Tile t in this.mainTiles)
		{
			this.actionVisualizer.SelectTile(t, true);
		}
		foreach (Tile t2 in this.secondairyTiles)
		{
			this.actionVisualizer.SelectTile(t2, false);
		}
	}

	public override void Reset()
	{
		this.mainTiles.Clear();
		this.secondairyTiles.Clear();
	}

	public override void SetInitialSelection()
	{
		this.actionVisualizer.SetSelectableTiles(this.mapData, this.mainTargetableTiles);
	}

	public override NewSaveableBoardAct GetBoardAct()
	{
		// Only the first pair goes into the act; AllowSubmit requires at least one complete pair.
		Tile mainTile = this.mainTiles[0];
		Tile tile = this.secondairyTiles[0];
		return new SaveableOutlawShootAct(this.playerObject, mainTile, tile);
	}

	public override bool KeepFocus()
	{
		return this.mainTiles.Count != 0;
	}

	public override bool AllowAction()
	{
		return this.playerObject.ammo.GetValue() != 0;
	}

	public override bool AllowSubmit()
	{
		// Needs at least one main tile and every main tile paired with an adjacent tile.
		return this.mainTiles.Count != 0 && this.mainTiles.Count == this.secondairyTiles.Count;
	}

	public override ActionIconType GetActionIconType()
	{
		return ActionIconType.Shoot;
	}

	/// <summary>
	/// A main tile with its adjacent tiles; built in GetPossibleFiringCollections with a single
	/// adjacent tile.
	/// </summary>
	private class TileCollection
	{
		public TileCollection(Tile mainTile, List<Tile> adjacentTiles)
		{
			this.mainTile = mainTile;
			this.adjacentTiles = adjacentTiles;
		}

		public Tile mainTile;

		public List<Tile> adjacentTiles;
	}
}
