/*
 * Defines the slug-shot skill, whose action targets the player's own tile and creates a slug-shot
 * act with a shot count and a range. The skill holds both values, builds the action from them in
 * either constructor and saves them as s and r.
 */
using UnityEngine;

public class SlugShotAction : PlayerAction {
	public short shots;
	public short range;

	public SlugShotAction(MapData mapData, PlayerObject playerObject, short shots, short range) : base(mapData, playerObject, ActionVisualReferencer.ShootAction) {
		this.shots = shots;
		this.range = range;
	}

	public override Tile GetMainTargetedTile() {
		return playerObject.currentPosition.GetValue();
	}

	public override NewSaveableBoardAct GetBoardAct() {
		return new SaveableSlugShotAct(playerObject, shots, range);
	}

	public override ActionIconType GetActionIconType() {
		return ActionIconType.SlugShot;
	}

	public override bool KeepFocus() {
		return true;
	}
}



public class SlugShotSkill : ActiveSkill {
	public short range;
	public short shots;

	/// <summary>
	/// Parameters come as shots then range, matching the action's order; swapping them still
	/// compiles, since both are short.
	/// </summary>
	public SlugShotSkill(MapData mapData, PlayerObject playerObject, short shots, short range, bool unlocked) : base(mapData, playerObject, unlocked, "Marauder") {
		this.shots = shots;
		this.range = range;
		action = new SlugShotAction(mapData, playerObject, shots, range);
		actionType = ActionType.ReloadAction;
	}

	public SlugShotSkill(MapData mapData, PlayerObject playerObject, SlugShotSkillSaveData saveData) : base(mapData, playerObject, saveData, "Marauder") {
		shots = saveData.s;
		range = saveData.r;
		action = new SlugShotAction(mapData, playerObject, shots, range);
		actionType = ActionType.ReloadAction;
	}

	public override ActiveSkillSaveData CreateSaveData() {
		return new SlugShotSkillSaveData(this);
	}
}



public class SlugShotSkillSaveData : ActiveSkillSaveData {
	/// <summary>
	/// s holds shots and r holds range; these names are the JSON keys, so renaming them breaks
	/// older saves.
	/// </summary>
	public short s;
	public short r;

	public SlugShotSkillSaveData(SlugShotSkill activeSkill) : base(activeSkill) {
		s = activeSkill.shots;
		r = activeSkill.range;
	}

	override public ActiveSkill LoadSaveData(MapData mapData, PlayerObject playerObject) {
		return new SlugShotSkill(mapData, playerObject, this);
	}
}
