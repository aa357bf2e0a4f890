/*
 * Feedback-only reload action allowed while ammo is zero or below. Only the player's tile
 * responds, where a click shows the pickup flyoff. It cannot be submitted, and requesting a board
 * act throws.
 */
using System;
using System.Collections.Generic;

public class PickupCantReloadAction : PlayerAction
{
	public PickupCantReloadAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, null)
	{
	}

	public override bool AllowAction()
	{
		// Same condition as the out-of-ammo reload action: ammo must not be positive.
		if(playerObject.ammo.GetValue() > 0)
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
		// A new single-entry list is built on each call, holding only the player's current tile.
		return new List<Tile> { playerObject.currentPosition.GetValue() };
	}

	public override bool KeepFocus()
	{
		return false;
	}

	public override NewSaveableBoardAct GetBoardAct()
	{
		throw new Exception("Action doesn't support board acts." + GetType().Name);
	}

	public override void RespondSelect(Tile tile)
	{
		// Only the flyoff is shown; no board state changes.
		UICommonFlyoff.Play(TSLocalization.GetTranslation("hud_cantreload_pickup_flyoff", false, true));
	}

	public override ActionIconType GetActionIconType()
	{
		return ActionIconType.None;
	}
}
