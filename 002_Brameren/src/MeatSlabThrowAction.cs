/*
 * Handles target picking for throwing a meat slab, with arc targeting and the slab's gear stats.
 * Clicks toggle tiles in targetingTiles, each change is mirrored on the action visualizer, and the
 * oldest pick is dropped once the gear's target count is exceeded. Submission and focus need at
 * least one pick, and the oldest pick becomes the saved act.
 */
using System.Collections.Generic;

public class MeatSlabThrowAction : PlayerAction
{
	/// <summary>
	/// Arc targeting is passed to the base-class helper that builds the selectable tiles.
	/// </summary>
	private TargetingType targetingType = TargetingType.Arc;

	private List<Tile> targetingTiles;

	private GearStats gearStats;

	private int gearIndex;

	public MeatSlabThrowAction(MapData mapData, PlayerObject playerObject, int gearIndex) : base(mapData, playerObject, ActionVisualReferencer.ShootAction)
	{
		gearStats = DataManager.GearModel.GetGearStats(GearIdentifier.MeatSlab);
		targetingTiles = new List<Tile>();
		this.gearIndex = gearIndex;
	}



	public override Tile GetMainTargetedTile()
	{
		// With no pick, the player's position is used as the main targeted tile; otherwise the
		// most recent pick is.
		if(targetingTiles.Count == 0)
			return playerObject.currentPosition.GetValue();
		return targetingTiles[targetingTiles.Count - 1];
	}

	public override List<Tile> GetSelectRespondingTiles(MapData mapData)
	{
		return GetMainTargetableTiles(targetingType, gearStats.targetableRange, gearStats.minRange, gearStats.maxRange);

	}

	/// <summary>
	/// Collects tiles along one direction from the player. It stops after more than maxRange steps
	/// or at the first vision-blocking tile, which is left out.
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
		// A repeat click on a picked tile removes it and its highlight.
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

			// The cap works as a queue: with target 1, each new pick replaces the previous one.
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
		// Resetting also re-sends the selectable tiles so the visualizer matches the cleared
		// state.
		actionVisualizer.SetSelectableTiles(mapData, GetMainTargetableTiles(targetingType, gearStats.targetableRange, gearStats.minRange, gearStats.maxRange));
	}

	public override NewSaveableBoardAct GetBoardAct()
	{
		// Only the first pick is saved; calling this with no picks throws.
		return new SaveableMeatSlabThrowAct(playerObject, gearIndex, targetingTiles[0]);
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
