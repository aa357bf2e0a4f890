/*
 * Defines the comeback skill, whose action targets the player's own tile and produces a comeback
 * act carrying a duration. The skill builds the action from a duration given directly or read back
 * from its save data. The save data stores that value so a reloaded skill gets an equal action.
 */
using UnityEngine;

public class ComebackAction : PlayerAction {
	public short duration;

	public ComebackAction(MapData mapData, PlayerObject playerObject, short duration) : base(mapData, playerObject, ActionVisualReferencer.ShootAction) {
		this.duration = duration;
	}

	public override Tile GetMainTargetedTile() {
		return playerObject.currentPosition.GetValue();
	}

	public override NewSaveableBoardAct GetBoardAct() {
		return new SaveableComebackAct(playerObject, duration);
	}

	public override ActionIconType GetActionIconType() {
		return ActionIconType.Comeback;
	}

	public override bool KeepFocus() {
		return true;
	}
}



public class ComebackSkill : ActiveSkill {
	public short duration;

	public ComebackSkill(MapData mapData, PlayerObject playerObject, short duration, bool unlocked) : base(mapData, playerObject, unlocked, "Pugilist") {
		this.duration = duration;
		action = new ComebackAction(mapData, playerObject, duration);
		actionType = ActionType.ReloadAction;
	}

	public ComebackSkill(MapData mapData, PlayerObject playerObject, ComebackSkillSaveData saveData) : base(mapData, playerObject, saveData, "Pugilist") {
		duration = saveData.d;
		action = new ComebackAction(mapData, playerObject, duration);
		actionType = ActionType.ReloadAction;
	}

	public override ActiveSkillSaveData CreateSaveData() {
		return new ComebackSkillSaveData(this);
	}
}



public class ComebackSkillSaveData : ActiveSkillSaveData {
	/// <summary>
	/// JsonUtility matches fields by name, so the saved key is d; renaming this field would stop
	/// older saved strings from restoring the duration.
	/// </summary>
	public short d;

	public ComebackSkillSaveData(ComebackSkill activeSkill) : base(activeSkill) {
		d = activeSkill.duration;
	}

	override public ActiveSkill LoadSaveData(MapData mapData, PlayerObject playerObject) {
		return new ComebackSkill(mapData, playerObject, this);
	}
}
