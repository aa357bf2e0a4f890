/*
 * Defines the ricochet skill, whose action is aimed at the player's own tile and produces a
 * ricochet act with a duration. The skill stores the duration, hands it to the action in both
 * constructors and saves it so a loaded skill gets an equal action; its key name is Sniper.
 */
using UnityEngine;

public class RicochetAction : PlayerAction {
	public short duration;

	public RicochetAction(MapData mapData, PlayerObject playerObject, short duration) : base(mapData, playerObject, ActionVisualReferencer.ShootAction) {
		this.duration = duration;
	}

	public override Tile GetMainTargetedTile() {
		return playerObject.currentPosition.GetValue();
	}

	public override NewSaveableBoardAct GetBoardAct() {
		return new SaveableRicochetAct(playerObject, duration);
	}

	public override ActionIconType GetActionIconType() {
		return ActionIconType.Ricochet;
	}

	public override bool KeepFocus() {
		return true;
	}
}



public class RicochetSkill : ActiveSkill {
	public short duration;

	/// <summary>
	/// Changing duration after construction does not reach the action, which holds its own copy
	/// taken here; saving, though, reads the skill's field.
	/// </summary>
	public RicochetSkill(MapData mapData, PlayerObject playerObject, short duration, bool unlocked) : base(mapData, playerObject, unlocked, "Sniper") {
		this.duration = duration;
		action = new RicochetAction(mapData, playerObject, duration);
		actionType = ActionType.ReloadAction;
	}

	public RicochetSkill(MapData mapData, PlayerObject playerObject, RicochetSkillSaveData saveData) : base(mapData, playerObject, saveData, "Sniper") {
		duration = saveData.duration;
		action = new RicochetAction(mapData, playerObject, duration);
		actionType = ActionType.ReloadAction;
	}

	public override ActiveSkillSaveData CreateSaveData() {
		return new RicochetSkillSaveData(this);
	}
}



public class RicochetSkillSaveData : ActiveSkillSaveData {
	public short duration;

	public RicochetSkillSaveData(RicochetSkill activeSkill) : base(activeSkill) {
		duration = activeSkill.duration;
	}

	override public ActiveSkill LoadSaveData(MapData mapData, PlayerObject playerObject) {
		return new RicochetSkill(mapData, playerObject, this);
	}
}
