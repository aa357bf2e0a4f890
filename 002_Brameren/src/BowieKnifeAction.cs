/*
 * Handles target picking for the bowie knife gear. Candidate tiles come from the base-class
 * targeting helper, using point targeting and the knife's range stats. RespondSelect keeps a
 * capped list of chosen tiles, targetingTiles, and mirrors every change on the action visualizer.
 * AllowSubmit and KeepFocus both depend on that list having at least one entry. GetBoardAct turns
 * the oldest entry into the saved act.
 */
using System.Collections.Generic;

public class BowieKnifeAction : PlayerAction
{
	private TargetingType targetingType = TargetingType.Point;

	private List<Tile> targetingTiles;

	private GearStats gearStats;

	private int gearIndex;

	public BowieKnifeAction(MapData mapData, PlayerObject playerObject, int gearIndex) : base(mapData, playerObject, ActionVisualReferencer.ShootAction)
	{
		// The stats are read once here; their target count caps the selection and their ranges
		// bound the selectable tiles.
		gearStats = DataManager.GearModel.GetGearStats(GearIdentifier.BowieKnife);
		targetingTiles = new List<Tile>();
		this.gearIndex = gearIndex;
	}

	/// <summary>
	/// With nothing selected this falls back to the player's own tile; otherwise it returns the
	/// newest selection.
	/// </summary>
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
	/// Steps outward from the player in one direction, collecting tiles until the step count passes
	/// maxRange or a vision-blocking tile is hit; the blocking tile is not added. With maxRange 2
	/// at most two tiles are collected.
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
		// Clicking a tile that is already selected toggles it off.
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

			// Over the cap, the oldest pick is evicted: with target 1, picking A then B leaves
			// only B highlighted.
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
		actionVisualizer.SetSelectableTiles(mapData, GetMainTargetableTiles(targetingType, gearStats.targetableRange, gearStats.minRange, gearStats.maxRange));
	}

	public override NewSaveableBoardAct GetBoardAct()
	{
		// Only the first selected tile is saved, and an empty list makes the indexer throw, so
		// submission must wait until AllowSubmit returns true.
		return new SaveableBowieKnifeAct(playerObject, gearIndex, targetingTiles[0]);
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
