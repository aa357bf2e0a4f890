/*
 * Defines the trigger-happy skill, whose action highlights every mine the player owns and submits
 * an act carrying only the player. The highlighting happens in Reset, which scans the board, makes
 * those tiles selectable and selects each one. The skill just wires the action to the Bomber key
 * and has no saved fields of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerHappyAction : PlayerAction {

	public TriggerHappyAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction) {
	}

	public override Tile GetMainTargetedTile() {
		return playerObject.currentPosition.GetValue();
	}

	public override void Reset() {
		var tiles = new List<Tile>();

		foreach (var boardObject in mapData.boardObjects) {
			if (boardObject.relationshipIdentifier.GetValue() != ActionResultsIdentifier.Mine)
				continue;

			// Objects tagged as mines that are not ResolveObject instances are skipped, and
			// ownership is checked through owner converted to int rather than through the source
			// object used for traps.
			var mine = boardObject as ResolveObject;

			if (mine == null)
				continue;

			if ((int)mine.owner != (int)playerObject)
				continue;

			tiles.Add(mine.currentPosition.GetValue());
		}

		actionVisualizer.SetSelectableTiles(mapData, tiles);

		// A tile holding two of the player's mines appears twice in tiles and is selected twice.
		foreach (var tile in tiles)
			actionVisualizer.SelectTile(tile);
	}

	public override NewSaveableBoardAct GetBoardAct() {
		return new SaveableTriggerHappyAct(playerObject);
	}

	public override ActionIconType GetActionIconType() {
		return ActionIconType.TriggerHappy;
	}

	public override bool KeepFocus() {
		return true;
	}
}



public class TriggerHappySkill : ActiveSkill {
	public TriggerHappySkill(MapData mapData, PlayerObject playerObject, bool unlocked) : base(mapData, playerObject, unlocked, "Bomber") {
		action = new TriggerHappyAction(mapData, playerObject);
		actionType = ActionType.ReloadAction;
	}

	public TriggerHappySkill(MapData mapData, PlayerObject playerObject, TriggerHappySkillSaveData saveData) : base(mapData, playerObject, saveData, "Bomber") {
		action = new TriggerHappyAction(mapData, playerObject);
		actionType = ActionType.ReloadAction;
	}

	public override ActiveSkillSaveData CreateSaveData() {
		return new TriggerHappySkillSaveData(this);
	}
}



public class TriggerHappySkillSaveData : ActiveSkillSaveData {
	public TriggerHappySkillSaveData(TriggerHappySkill activeSkill) : base(activeSkill) {
	}

	override public ActiveSkill LoadSaveData(MapData mapData, PlayerObject playerObject) {
		return new TriggerHappySkill(mapData, playerObject, this);
	}
}
