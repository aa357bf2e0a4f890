/*
 * Handles target picking for a saw attack, with arc targeting and the saw's gear stats. Clicks
 * toggle tiles in targetingTiles, each change is shown on the action visualizer, and the oldest
 * pick is evicted once the gear's target count is exceeded. At least one pick is needed to submit
 * or keep focus, and the first pick is saved as the board act.
 */
using System.Collections.Generic;

public class SawAttackAction : PlayerAction
{
	/// <summary>
	/// Arc targeting shapes which tiles the base-class helper returns for this action.
	/// </summary>
	private TargetingType targetingType = TargetingType.Arc;

	private List<Tile> targetingTiles;

	private GearStats gearStats;

	private int gearIndex;

	public SawAttackAction(MapData mapData, PlayerObject playerObject, int gearIndex) : base(mapData, playerObject, ActionVisualReferencer.ShootAction)
	{
		gearStats = DataManager.GearModel.GetGearStats(GearIdentifier.Saw);
		targetingTiles = new List<Tile>();
		this.gearIndex = gearIndex;
	}

	public override Tile GetMainTargetedTile()
	{
		// The player's tile is the fallback focus when nothing is picked; otherwise it is the
		// newest pick.
		if(targetingTiles.Count == 0)
			return playerObject.currentPosition.GetValue();
		return targetingTiles[targetingTiles.Count - 1];
	}

	public override List<Tile> GetSelectRespondingTiles(MapData mapData)
	{
		return GetMainTargetableTiles(targetingType, gearStats.targetableRange, gearStats.minRange, gearStats.maxRange);
	}

	/// <summary>
	/// Gathers tiles in a straight line from the player. It stops past maxRange steps or at a
	/// vision-blocking tile, which is not added.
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
		// Clicking a picked tile again unpicks it.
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

			// With target 2, picking A, B and C evicts A, leaving B and C.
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
		// Saves only the oldest pick; an empty list throws here.
		return new SaveableSawAttackAct(playerObject, gearIndex, targetingTiles[0]);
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
