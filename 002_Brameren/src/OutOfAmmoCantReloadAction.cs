/*
 * Feedback-only reload action for when ammo is zero or below. Only the player's own tile responds,
 * a click there shows an out-of-ammo flyoff, and the action can never be submitted or produce a
 * board act.
 */
using System;
using System.Collections.Generic;

public class OutOfAmmoCantReloadAction : PlayerAction
{
	public OutOfAmmoCantReloadAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, null)
	{
	}

	public override bool AllowAction()
	{
		// Allowed only while ammo is zero or negative.
		if(playerObject.ammo.GetValue() > 0)
			return false;

		return true;
	}


	public override bool AllowSubmit()
	{
		return false;
	}

	public override List<Tile> GetSelectRespondingTiles(MapData mapData)
	{
		// Only the player's own tile answers clicks.
		return new List<Tile> { playerObject.currentPosition.GetValue() };
	}

	public override bool KeepFocus()
	{
		return false;
	}

	public override Tile GetMainTargetedTile()
	{
		return playerObject.currentPosition.GetValue();
	}

	public override NewSaveableBoardAct GetBoardAct()
	{
		// Never reached through submission, because AllowSubmit always returns false; calling it
		// throws.
		throw new Exception("Action doesn't support board acts." + GetType().Name);
	}

	public override void RespondSelect(Tile tile)
	{
		UICommonFlyoff.Play(TSLocalization.GetTranslation("hud_cantreload_outofammo_flyoff", false, true));
	}

	public override ActionIconType GetActionIconType()
	{
		return ActionIconType.None;
	}
}
