/*
 * Defines the explosive-shots skill: its action targets the player's own tile and yields an
 * explosive-shots act with a shot count. The skill keeps that count, builds the action from it in
 * both constructors and saves it under the short field s, from which LoadSaveData rebuilds the
 * skill.
 */
using UnityEngine;

public class ExplosiveShotsAction : PlayerAction {
	public short shots;

	public ExplosiveShotsAction(MapData mapData, PlayerObject playerObject, short shots) : base(mapData, playerObject, ActionVisualReferencer.ShootAction) {
		this.shots = shots;
	}

	public override Tile GetMainTargetedTile() {
		return playerObject.currentPosition.GetValue();
	}

	public override NewSaveableBoardAct GetBoardAct() {
		return new SaveableExplosiveShotsAct(playerObject, shots);
	}

	public override ActionIconType GetActionIconType() {
		return ActionIconType.ExplosiveShells;
	}

	public override bool KeepFocus() {
		return true;
	}
}



public class ExplosiveShotsSkill : ActiveSkill {
	public short shots;

	public ExplosiveShotsSkill(MapData mapData, PlayerObject playerObject, short shots, bool unlocked) : base(mapData, playerObject, unlocked, "Outlaw") {
		this.shots = shots;
		action = new ExplosiveShotsAction(mapData, playerObject, shots);
		actionType = ActionType.ReloadAction;
	}

	/// <summary>
	/// The base constructor runs first and restores unlocked; the shot count then comes from s
	/// before the action is built, so the action sees the saved value.
	/// </summary>
	public ExplosiveShotsSkill(MapData mapData, PlayerObject playerObject, ExplosiveShotsSkillSaveData saveData) : base(mapData, playerObject, saveData, "Outlaw") {
		shots = saveData.s;
		action = new ExplosiveShotsAction(mapData, playerObject, shots);
		actionType = ActionType.ReloadAction;
	}

	public override ActiveSkillSaveData CreateSaveData() {
		return new ExplosiveShotsSkillSaveData(this);
	}
}



public class ExplosiveShotsSkillSaveData : ActiveSkillSaveData {
	public short s;

	public ExplosiveShotsSkillSaveData(ExplosiveShotsSkill activeSkill) : base(activeSkill) {
		s = activeSkill.shots;
	}

	override public ActiveSkill LoadSaveData(MapData mapData, PlayerObject playerObject) {
		return new ExplosiveShotsSkill(mapData, playerObject, this);
	}
}
