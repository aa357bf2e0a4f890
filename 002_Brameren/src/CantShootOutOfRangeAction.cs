/*
 * Stands in for shooting when the player has ammo but the default shoot action cannot reach the
 * clicked target. Every inside tile answers a click by resetting the board selection and showing
 * an out-of-range flyoff. The action is never submittable, and asking it for a board act throws.
 */
using System;
using System.Collections.Generic;

public class CantShootOutOfRangeAction : PlayerAction
{
	public CantShootOutOfRangeAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, null)
	{

	}

	public override bool AllowAction()
	{
		// These checks are the reverse of the no-ammo action's: ammo above zero plus the default
		// shoot action. For any one ammo value, only one of the two actions can be allowed.
		if(playerObject.ammo.GetValue() <= 0)
			return false;
		if(playerObject.defaultShootAction != playerObject.currentShootAction)
			return false;

		return true;
	}

	public override Tile GetMainTargetedTile()
	{
		return playerObject.currentPosition.GetValue();
	}


	public override bool AllowSubmit()
	{
		return false;
	}

	public override List<Tile> GetSelectRespondingTiles(MapData mapData)
	{
		// Every inside tile responds, so a click anywhere on the map gets feedback.
		List<Tile> selectableTiles = mapData.insideTiles;
		return selectableTiles;
	}

	public override bool KeepFocus()
	{
		return false;
	}

	public override NewSaveableBoardAct GetBoardAct()
	{
		// Reached only by mistake, since AllowSubmit always refuses submission.
		throw new Exception("Action doesn't support board acts." + GetType().Name);
	}

	public override void RespondSelect(Tile tile)
	{
		VisualTile visualTile = VisualTile.GetVisualTile(tile);
		BoardManager.Instance.ResetOnTileSelected(visualTile);
		UICommonFlyoff.Play(TSLocalization.GetTranslation("hud_shoot_outofrange_flyoff", false, true));
	}

	public override ActionIconType GetActionIconType()
	{
		return ActionIconType.None;
	}
}
