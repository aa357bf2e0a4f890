/*
 * Lets a player pick one of their own bear traps on the board and submit it as a check-traps act.
 * The candidates are board objects identified as BearTrap whose source object converts to the same
 * int as the acting player. SetInitialSelection offers their tiles and RespondSelect records the
 * trap on the chosen tile. AllowSubmit waits until a trap is recorded before GetBoardAct packages
 * it. The skill side wires this action to the "Trapper" key and the reload action type.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckForTrapsAction : PlayerAction {

	private BoardObject targetingObject;

	public CheckForTrapsAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction) {
	}

	public override void Reset() {
		targetingObject = null;
	}

	public override Tile GetMainTargetedTile() {
		return playerObject.currentPosition.GetValue();
	}

	/// <summary>
	/// The same BearTrap-and-owner filter appears here, in RespondSelect and in AllowAction;
	/// changing one without the others would let the offered tiles, the selection and the
	/// availability disagree.
	/// </summary>
	override protected List<Tile> GetMainTargetableTiles() {
		List<Tile> tiles = new List<Tile>();

		foreach (var boardObject in mapData.boardObjects) {
			if (boardObject.relationshipIdentifier.GetValue() != ActionResultsIdentifier.BearTrap)
				continue;

			var trap = boardObject as ResolveObject;

			if ((int)trap.GetSourceObject() != (int)playerObject)
				continue;

			tiles.Add(trap.currentPosition.GetValue());
		}

		return tiles;
	}

	public override List<Tile> GetSelectRespondingTiles(MapData mapData) {
		return GetMainTargetableTiles();
	}

	public override void RespondSelect(Tile tile) {
		// Clears the highlight of the previous pick first, so a tile with none of the player's
		// traps leaves nothing targeted and submission blocked.
		if (targetingObject != null) {
			actionVisualizer.UnSelectTile(targetingObject.currentPosition.GetValue());
			targetingObject = null;
		}

		foreach (var boardObject in tile.boardObjects) {
			if (boardObject.relationshipIdentifier.GetValue() != ActionResultsIdentifier.BearTrap)
				continue;

			var trap = boardObject as ResolveObject;

			if ((int)trap.GetSourceObject() != (int)playerObject)
				continue;

			actionVisualizer.SelectTile(trap.currentPosition.GetValue());
			targetingObject = trap;
			// Stops at the first matching trap, so at most one per tile is targeted.
			break;
		}
	}

	public override void SetInitialSelection() {
		var tiles = GetMainTargetableTiles();

		actionVisualizer.SetSelectableTiles(mapData, tiles);
	}



	public override NewSaveableBoardAct GetBoardAct() {
		return new SaveableCheckForTrapsAct(playerObject, targetingObject);
	}

	public override bool AllowSubmit() {
		if (targetingObject == null)
			return false;

		return true;
	}

	/// <summary>
	/// Available while at least one of the player's traps is on the board; with none it returns
	/// false.
	/// </summary>
	public override bool AllowAction() {
		foreach (var boardObject in mapData.boardObjects) {
			if (boardObject.relationshipIdentifier.GetValue() != ActionResultsIdentifier.BearTrap)
				continue;

			var trap = boardObject as ResolveObject;

			if ((int)trap.GetSourceObject() != (int)playerObject)
				continue;

			return true;
		}

		return false;
	}

	public override bool KeepFocus() {
		return true;
	}

	public override ActionIconType GetActionIconType() {
		return ActionIconType.CheckTheTraps;
	}
}



public class CheckForTrapsSkill : ActiveSkill {
	public CheckForTrapsSkill(MapData mapData, PlayerObject playerObject, bool unlocked) : base(mapData, playerObject, unlocked, "Trapper") {
		action = new CheckForTrapsAction(mapData, playerObject);
		actionType = ActionType.ReloadAction;
	}

	public CheckForTrapsSkill(MapData mapData, PlayerObject playerObject, CheckForTrapsSkillSaveData saveData) : base(mapData, playerObject, saveData, "Trapper") {
		action = new CheckForTrapsAction(mapData, playerObject);
		actionType = ActionType.ReloadAction;
	}

	public override ActiveSkillSaveData CreateSaveData() {
		return new CheckForTrapsSkillSaveData(this);
	}
}



public class CheckForTrapsSkillSaveData : ActiveSkillSaveData {
	public CheckForTrapsSkillSaveData(CheckForTrapsSkill activeSkill) : base(activeSkill) {
	}

	override public ActiveSkill LoadSaveData(MapData mapData, PlayerObject playerObject) {
		return new CheckForTrapsSkill(mapData, playerObject, this);
	}
}
