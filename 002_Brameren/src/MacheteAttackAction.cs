/*
 * Handles target picking for a machete attack, where each main pick also highlights one
 * neighbouring side tile. targetingTiles holds the main picks. secondairyTiles holds every
 * highlighted tile, main and side, as a multiset. Add and remove helpers count entries there, so a
 * tile shared by two picks stays highlighted until both release it. RespondSelect toggles a main
 * tile together with its side tile and evicts the oldest main pick over the cap. Only the oldest
 * main pick is saved as the board act.
 */
using System.Collections.Generic;

public class MacheteAttackAction : PlayerAction
{
	private TargetingType targetingType = TargetingType.Point;

	private List<Tile> targetingTiles;

	/// <summary>
	/// One entry per claim on a tile, so duplicates are expected whenever picks overlap.
	/// </summary>
	private List<Tile> secondairyTiles;

	private GearStats gearStats;

	private int gearIndex;

	public MacheteAttackAction(MapData mapData, PlayerObject playerObject, int gearIndex) : base(mapData, playerObject, ActionVisualReferencer.ShootAction)
	{
		gearStats = DataManager.GearModel.GetGearStats(GearIdentifier.Machete);
		// Integer halving of the cap on main picks: a target of 4 allows 2 main picks, and 3
		// allows 1.
		gearStats.target /= 2;
		targetingTiles = new List<Tile>();
		secondairyTiles = new List<Tile>();
		this.gearIndex = gearIndex;
	}

	/// <summary>
	/// Falls back to the player's tile when there are no main picks; otherwise returns the latest
	/// pick.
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
	/// Walks outward from the player in one direction. It stops after maxRange steps or at a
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

	private void RemoveTargetingTiles(List<Tile> tiles)
	{
		foreach(Tile tile in tiles)
		{
			RemoveTargetingTile(tile);
		}
	}

	/// <summary>
	/// Removes a single claim. The highlight is cleared only if no other claim on the same tile
	/// remains.
	/// </summary>
	private void RemoveTargetingTile(Tile tile)
	{
		secondairyTiles.Remove(tile);
		if(!secondairyTiles.Contains(tile))
			actionVisualizer.UnSelectTile(tile);
	}

	private void AddTargetingTiles(List<Tile> tiles)
	{
		foreach(Tile tile in tiles)
		{
			AddTargetingTile(tile);
		}
	}

	/// <summary>
	/// The highlight is drawn only for the first claim. Later claims just add entries so that
	/// removals balance.
	/// </summary>
	private void AddTargetingTile(Tile tile)
	{
		if(!secondairyTiles.Contains(tile))
			actionVisualizer.SelectTile(tile, true);

		secondairyTiles.Add(tile);
	}

	public override void RespondSelect(Tile tile)
	{
		int findToRemove = targetingTiles.FindIndex(i => i == tile);
		if(findToRemove >= 0)
		{
			// The side tile is recomputed from the player's current position, so it matches the
			// tile added on selection only if the player has not moved in between.
			List<Tile> tilesToUnselect = GetSurroundingTiles(tile);
			RemoveTargetingTiles(tilesToUnselect);

			RemoveTargetingTile(tile);
			targetingTiles.Remove(tile);
		}
		else
		{
			List<Tile> tilesToSelect = GetSurroundingTiles(tile);
			AddTargetingTiles(tilesToSelect);

			AddTargetingTile(tile);
			targetingTiles.Add(tile);

			// Over the cap, the oldest main pick and its side tile are released. Shared tiles stay
			// lit while another pick still claims them.
			if(targetingTiles.Count > gearStats.target)
			{
				tilesToSelect = GetSurroundingTiles(targetingTiles[0]);
				RemoveTargetingTiles(tilesToSelect);

				RemoveTargetingTile(targetingTiles[0]);
				targetingTiles.RemoveAt(0);
			}
		}
	}

	private List<Tile> GetSurroundingTiles(Tile mainTile)
	{
		List<Tile> result = new List<Tile>();

		TileDirection fromPlayerToMainTarget;
		Tile currentPlayerPosition = playerObject.currentPosition.GetValue();

		// If the tile and the player are not on a straight line, no side tile is returned.
		if(!mainTile.TryGetTileDirectionStraight(currentPlayerPosition, out fromPlayerToMainTarget))
			return result;

		// The side tile is the main tile's neighbour in the direction rotated by RotateRight. At
		// most one tile is ever returned.
		TileDirection leftOfDirection = TileDirectionFunctions.RotateRight(fromPlayerToMainTarget);

		Tile leftTile;
		if(!mainTile.TryGetTileFromDirection(leftOfDirection, out leftTile, false))
			return result;

		result.Add(leftTile);
		return result;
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
		// Both lists are cleared together so highlight counts restart from zero.
		secondairyTiles.Clear();
		actionVisualizer.SetSelectableTiles(mapData, GetMainTargetableTiles(targetingType, gearStats.targetableRange, gearStats.minRange, gearStats.maxRange));
	}

	public override NewSaveableBoardAct GetBoardAct()
	{
		// Saves only the oldest main pick; the side tile is not passed, and an empty list throws.
		return new SaveableMacheteAttackAct(playerObject, gearIndex, targetingTiles[0]);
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
