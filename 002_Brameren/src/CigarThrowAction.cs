/*
 * Handles target picking for a cigar throw. Point targeting and the cigar's gear stats decide
 * which tiles can be chosen. Each click toggles a tile in targetingTiles and is mirrored on the
 * action visualizer, and the list is capped at the gear's target count. AllowSubmit and KeepFocus
 * need at least one pick, and the oldest pick is what gets saved.
 */
using System.Collections.Generic;

public class CigarThrowAction : PlayerAction
{
	private TargetingType targetingType = TargetingType.Point;

	private List<Tile> targetingTiles;

	private GearStats gearStats;

	private int gearIndex;

	public CigarThrowAction(MapData mapData, PlayerObject playerObject, int gearIndex) : base(mapData, playerObject, ActionVisualReferencer.ShootAction)
	{
		// The stats are fetched once here; target, targetableRange, minRange and maxRange all
		// drive the selection below.
		gearStats = DataManager.GearModel.GetGearStats(GearIdentifier.Cigar);
		targetingTiles = new List<Tile>();
		this.gearIndex = gearIndex;
	}

	public override Tile GetMainTargetedTile()
	{
		if(targetingTiles.Count == 0)
			return playerObject.currentPosition.GetValue();
		return targetingTiles[targetingTiles.Count - 1];
	}

	public override List<Tile> GetSelectRespondingTiles(MapData mapData)
	{
		return GetMainTargetableTiles(targetingType, gearStats.targetableRange, gearStats.minRange, gearStats.maxRange);

	}

	/// <summary>
	/// Walks tile by tile from the player in one direction. It stops once more than maxRange steps
	/// are taken or a vision-blocking tile appears, and the blocker is excluded. With maxRange 3
	/// and a wall at step 2, one tile is added.
	/// </summary>
	private void AttemptAddToList(List<Tile> tileResponses, TileDirection tileDirection)
	{
		Tile layingTile = playerObject.currentPosition.GetValue();
		int counter = 0;
		while(layingTile.TryGetTileFromDirection(tileDirection, out layingTile, false))
		{
			counter++;
			if(counter > playerObject.maxRange.GetValue())
				break;
			if(layingTile.IsVisionBlocking())
				break;

			tileResponses.Add(layingTile);
		}
	}

	public override void RespondSelect(Tile tile)
	{
		// Finding the tile already picked means this click deselects it.
		int findToRemove = targetingTiles.FindIndex(i => i == tile);
		if(findToRemove >= 0)
		{
			actionVisualizer.UnSelectTile(targetingTiles[findToRemove]);
			targetingTiles.RemoveAt(findToRemove);
		}
		else
		{
			targetingTiles.Add(tile);
			actionVisualizer.SelectTile(tile, true);

			// Exceeding the cap drops index 0: with target 2, picks A, B, C leave B and C.
			if(targetingTiles.Count > gearStats.target)
			{
				actionVisualizer.UnSelectTile(targetingTiles[0]);
				targetingTiles.RemoveAt(0);
			}
		}
	}

	public override bool AllowSubmit()
	{
		if(targetingTiles.Count == 0)
			return false;

		return true;
	}

	public override void Reset()
	{
		targetingTiles.Clear();
		// Clearing the picks also refreshes which tiles the visualizer offers as selectable.
		actionVisualizer.SetSelectableTiles(mapData, GetMainTargetableTiles(targetingType, gearStats.targetableRange, gearStats.minRange, gearStats.maxRange));
	}

	public override NewSaveableBoardAct GetBoardAct()
	{
		// Uses the first pick only; an empty list would throw here.
		return new SaveableCigarThrowAct(playerObject, gearIndex, targetingTiles[0]);
	}

	public override bool KeepFocus()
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
