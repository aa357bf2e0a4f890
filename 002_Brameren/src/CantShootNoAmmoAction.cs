/*
 * Stands in for shooting when the player has no ammo and still uses the default shoot action.
 * Every inside tile responds, so a click anywhere resets the board selection and shows a reload
 * flyoff. The action can never be submitted, and it has no board act.
 */
using System;
using System.Collections.Generic;

public class CantShootNoAmmoAction : PlayerAction
{
	public CantShootNoAmmoAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, null)
	{

	}

	public override bool AllowAction()
	{
		// Available only when ammo is zero or negative and the current shoot action is still the
		// default one.
		if(playerObject.ammo.GetValue() > 0)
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
		return mapData.insideTiles;
	}

	public override bool KeepFocus()
	{
		return false;
	}

	public override NewSaveableBoardAct GetBoardAct()
	{
		// AllowSubmit always returns false, so this path only throws, with the class name appended
		// to the message.
		throw new Exception("Action doesn't support board acts." + GetType().Name);
	}

	public override void RespondSelect(Tile tile)
	{
		VisualTile visualTile = VisualTile.GetVisualTile(tile);
		// The board selection is reset before the flyoff, so the click leaves nothing selected.
		BoardManager.Instance.ResetOnTileSelected(visualTile);
		UICommonFlyoff.Play(TSLocalization.GetTranslation("hud_reload_flyoff", false, true));

	}

	public override ActionIconType GetActionIconType()
	{
		return ActionIconType.None;
	}
}
