/*
 * Defines the wittle skill, whose action targets the player's own tile and produces a wittle act
 * with an ammo increase; the icon type it reports is Whittle. The skill stores the increase,
 * builds the action from it in both constructors and saves it so loading rebuilds the same action.
 */
using UnityEngine;

public class WittleAction : PlayerAction {
	public short ammoIncrease;

	public WittleAction(MapData mapData, PlayerObject playerObject, short ammoIncrease) : base(mapData, playerObject, ActionVisualReferencer.ShootAction) {
		this.ammoIncrease = ammoIncrease;
	}

	public override Tile GetMainTargetedTile() {
		return playerObject.currentPosition.GetValue();
	}

	public override NewSaveableBoardAct GetBoardAct() {
		return new SaveableWittleAct(playerObject, ammoIncrease);
	}

	public override ActionIconType GetActionIconType() {
		return ActionIconType.Whittle;
	}

	public override bool KeepFocus() {
		return true;
	}
}



public class WittleSkill : ActiveSkill {
	public short ammoIncrease;

	/// <summary>
	/// The base lowercases Hermit for the name, tooltip and icon keys.
	/// </summary>
	public WittleSkill(MapData mapData, PlayerObject playerObject, short ammoIncrease, bool unlocked) : base(mapData, playerObject, unlocked, "Hermit") {
		this.ammoIncrease = ammoIncrease;
		action = new WittleAction(mapData, playerObject, ammoIncrease);
		actionType = ActionType.ReloadAction;
	}

	public WittleSkill(MapData mapData, PlayerObject playerObject, WittleSkillSaveData saveData) : base(mapData, playerObject, saveData, "Hermit") {
		ammoIncrease = saveData.ammoIncrease;
		// Takes the increase straight from the save data, the same value just stored on the skill,
		// so the field and the action agree.
		action = new WittleAction(mapData, playerObject, saveData.ammoIncrease);
		actionType = ActionType.ReloadAction;
	}

	public override ActiveSkillSaveData CreateSaveData() {
		return new WittleSkillSaveData(this);
	}
}



public class WittleSkillSaveData : ActiveSkillSaveData {
	public short ammoIncrease;

	public WittleSkillSaveData(WittleSkill activeSkill) : base(activeSkill) {
		ammoIncrease = activeSkill.ammoIncrease;
	}

	override public ActiveSkill LoadSaveData(MapData mapData, PlayerObject playerObject) {
		return new WittleSkill(mapData, playerObject, this);
	}
}
