/*
 * Defines the six-shooter skill, whose action targets the player's own tile and produces a
 * six-shooter act with an ammo increase. The skill carries the increase, passes it to the action
 * from both constructors and saves it under the same field name, so ToJson and FromJson round-trip
 * it unchanged.
 */
using UnityEngine;

public class SixShooterAction : PlayerAction {
	public short ammoIncrease;

	public SixShooterAction(MapData mapData, PlayerObject playerObject, short ammoIncrease) : base(mapData, playerObject, ActionVisualReferencer.ShootAction) {
		this.ammoIncrease = ammoIncrease;
	}

	public override Tile GetMainTargetedTile() {
		return playerObject.currentPosition.GetValue();
	}

	public override NewSaveableBoardAct GetBoardAct() {
		return new SaveableSixShooterAct(playerObject, ammoIncrease);
	}

	public override ActionIconType GetActionIconType() {
		return ActionIconType.SixShooter;
	}
	public override bool KeepFocus() {
		return true;
	}
}



public class SixShooterSkill : ActiveSkill {
	public short ammoIncrease;

	/// <summary>
	/// The base constructor lowercases Bandit, so GetIconImageLocation returns skill_bandit_active.
	/// </summary>
	public SixShooterSkill(MapData mapData, PlayerObject playerObject, short ammoIncrease, bool unlocked) : base(mapData, playerObject, unlocked, "Bandit") {
		this.ammoIncrease = ammoIncrease;
		action = new SixShooterAction(mapData, playerObject, ammoIncrease);
		actionType = ActionType.ReloadAction;
	}

	/// <summary>
	/// Assigns ammoIncrease from the save data before creating the action, because the action keeps
	/// its own copy and would otherwise get zero.
	/// </summary>
	public SixShooterSkill(MapData mapData, PlayerObject playerObject, SixShooterSkillSaveData saveData) : base(mapData, playerObject, saveData, "Bandit") {
		ammoIncrease = saveData.ammoIncrease;
		action = new SixShooterAction(mapData, playerObject, ammoIncrease);
		actionType = ActionType.ReloadAction;
	}

	public override ActiveSkillSaveData CreateSaveData() {
		return new SixShooterSkillSaveData(this);
	}
}



public class SixShooterSkillSaveData : ActiveSkillSaveData {
	public short ammoIncrease;

	public SixShooterSkillSaveData(SixShooterSkill activeSkill) : base(activeSkill) {
		ammoIncrease = activeSkill.ammoIncrease;
	}

	override public ActiveSkill LoadSaveData(MapData mapData, PlayerObject playerObject) {
		return new SixShooterSkill(mapData, playerObject, this);
	}
}
