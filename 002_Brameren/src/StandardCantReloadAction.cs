/*
 * Feedback-only reload action for when the player still has ammo. Only the player's tile responds,
 * a click shows the normal can't-reload flyoff, and the action is never submittable and has no
 * board act.
 */
using System;
using System.Collections.Generic;

public class StandardCantReloadAction : PlayerAction
{
	public StandardCantReloadAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, null)
	{
	}

	public override bool AllowAction()
	{
		// Allowed only while ammo is above zero, the opposite of the other two can't-reload
		// actions.
		if(playerObject.ammo.GetValue() <= 0)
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
		// Only the player's current tile answers clicks.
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
		// The click only shows a flyoff; nothing is selected or reset.
		UICommonFlyoff.Play(TSLocalization.GetTranslation("hud_cantreload_normal_flyoff", false, true));
	}

	public override ActionIconType GetActionIconType()
	{
		return ActionIconType.None;
	}
}
