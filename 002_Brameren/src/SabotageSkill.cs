/*
 * Defines the sabotage skill, whose action targets the player's own tile and creates a sabotage
 * act carrying only the player. The skill has no tunable values, so its save data holds just the
 * base fields and rebuilding it only re-creates the action.
 */
using UnityEngine;

public class SabotageAction : PlayerAction {

	public SabotageAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction) {
	}

	public override Tile GetMainTargetedTile() {
		return playerObject.currentPosition.GetValue();
	}

	public override NewSaveableBoardAct GetBoardAct() {
		return new SaveableSabotageAct(playerObject);
	}

	public override ActionIconType GetActionIconType() {
		return ActionIconType.Sabotage;
	}

	public override bool KeepFocus() {
		return true;
	}
}



public class SabotageSkill : ActiveSkill {
	public SabotageSkill(MapData mapData, PlayerObject playerObject, bool unlocked) : base(mapData, playerObject, unlocked, "Thief") {
		action = new SabotageAction(mapData, playerObject);
		// Unlike the other skills in these files, which use the reload action type, this one is
		// classed as an active-skill action.
		actionType = ActionType.ActiveSkillAction;
	}

	public SabotageSkill(MapData mapData, PlayerObject playerObject, SabotageSkillSaveData saveData) : base(mapData, playerObject, saveData, "Thief") {
		action = new SabotageAction(mapData, playerObject);
		actionType = ActionType.ActiveSkillAction;
	}

	public override ActiveSkillSaveData CreateSaveData() {
		return new SabotageSkillSaveData(this);
	}
}



public class SabotageSkillSaveData : ActiveSkillSaveData {
	public SabotageSkillSaveData(SabotageSkill activeSkill) : base(activeSkill) {
	}

	override public ActiveSkill LoadSaveData(MapData mapData, PlayerObject playerObject) {
		return new SabotageSkill(mapData, playerObject, this);
	}
}
