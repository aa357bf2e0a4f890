/*
 * Defines the energy-burst skill, whose action targets the player's own tile and creates an
 * energy-burst act from a duration and a movement amount. The skill holds both numbers, passes
 * them to a fresh action in either constructor and copies them into the save data, so loading
 * rebuilds an action with the same pair.
 */
using UnityEngine;

public class EnergyBurstAction : PlayerAction {
	public short duration;
	public short movement;

	public EnergyBurstAction(MapData mapData, PlayerObject playerObject, short duration, short movement) : base(mapData, playerObject, ActionVisualReferencer.ShootAction) {
		this.duration = duration;
		this.movement = movement;
	}

	public override Tile GetMainTargetedTile() {
		return playerObject.currentPosition.GetValue();
	}

	public override NewSaveableBoardAct GetBoardAct() {
		return new SaveableEnergyBurstAct(playerObject, duration, movement);
	}

	public override ActionIconType GetActionIconType() {
		return ActionIconType.EnergyBurst;
	}

	public override bool KeepFocus() {
		return true;
	}
}



public class EnergyBurstSkill : ActiveSkill {
	public short duration;
	public short movement;

	public EnergyBurstSkill(MapData mapData, PlayerObject playerObject, short duration, short movement, bool unlocked) : base(mapData, playerObject, unlocked, "Survivalist") {
		this.duration = duration;
		this.movement = movement;
		action = new EnergyBurstAction(mapData, playerObject, duration, movement);
		actionType = ActionType.ReloadAction;
	}

	/// <summary>
	/// Reads duration and movement from the save data before creating the action, since the action
	/// takes copies of whatever the fields hold at that moment.
	/// </summary>
	public EnergyBurstSkill(MapData mapData, PlayerObject playerObject, EnergyBurstSkillSaveData saveData) : base(mapData, playerObject, saveData, "Survivalist") {
		duration = saveData.duration;
		movement = saveData.movement;
		action = new EnergyBurstAction(mapData, playerObject, duration, movement);
		actionType = ActionType.ReloadAction;
	}

	public override ActiveSkillSaveData CreateSaveData() {
		return new EnergyBurstSkillSaveData(this);
	}
}



public class EnergyBurstSkillSaveData : ActiveSkillSaveData {
	/// <summary>
	/// These field names become the JSON keys written by ToJson.
	/// </summary>
	public short duration;
	public short movement;

	public EnergyBurstSkillSaveData(EnergyBurstSkill activeSkill) : base(activeSkill) {
		duration = activeSkill.duration;
		movement = activeSkill.movement;
	}

	override public ActiveSkill LoadSaveData(MapData mapData, PlayerObject playerObject) {
		return new EnergyBurstSkill(mapData, playerObject, this);
	}
}
